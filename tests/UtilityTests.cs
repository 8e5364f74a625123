/*
 * Checks small scene behaviours by starting a scene with a script of timed steps, advancing time
 * with further steps and asserting on named objects: a following camera, timed activations, a
 * blast's lifetime and a spinning pickup.
 */
using UnityEngine;
using Xunit;

public class UtilityTests : Play
{
	[Fact]
	public void SmoothFollowKeepsItsDistanceAndDampsHeightAndYaw()
	{
		Start("race", "wait 3.2\nmove Opponent0(Clone) 0 10 100");
		O("Opponent0(Clone)").transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Steps("wait 0.1");
		Vector3 camera = At("TVCamera"), target = At("GhostZone");
		// Only x and z are compared, so height is checked separately below.
		Assert.Equal(10f, Vector3.Distance(new Vector3(camera.x, 0f, camera.z), new Vector3(target.x, 0f, target.z)), 3);
		Assert.InRange(camera.y, 5.5f, 14f);
		// The target faces yaw 90; a camera yaw between 5 and 85 shows it turned partway rather
		// than snapping.
		Assert.InRange(O("TVCamera").transform.eulerAngles.y, 5f, 85f);
		Near((target - camera).normalized, O("TVCamera").transform.rotation * Vector3.forward);
	}

	[Fact]
	public void TimedObjectActivatorActsOnEachEntryAfterItsDelay()
	{
		Start("race", "wait 0.9");
		Assert.False(Shown("Flag"));
		Steps("wait 0.2");
		Assert.True(Shown("Flag"));
		Assert.NotNull(Host.Find("StartBarrier"));
		Steps("wait 4.5");
		Assert.Null(Host.Find("StartBarrier"));
		Assert.True(Shown("Flag"));
		Steps("wait 0.5");
		Assert.False(Shown("Flag"));
		var manager = O("GameManager");
		// Waits total 599.9 here and 600.1 after the next step, so the replacement must fall
		// between them.
		Steps("wait 593.8");
		Assert.Equal(manager, O("GameManager"));
		Steps("wait 0.2");
		Assert.NotEqual(manager, O("GameManager"));
		Assert.Equal("race", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheWrecksBlastDestroysItselfAndLeavesItsDebris()
	{
		Start("derby", "wait 0.1");
		Hit("Player", "Wall", 11);
		Assert.True(Shown("SmokeBlast"));
		Steps("wait 2.9");
		Assert.NotNull(Host.Find("SmokeBlast"));
		Steps("wait 0.2");
		Assert.Null(Host.Find("SmokeBlast"));
		Assert.Null(O("Debris").transform.parent);
	}

	[Fact]
	public void RoateObjectSpinsAboutZ()
	{
		Start("derby", "wait 0.1\nclick startTheRace\nwait 10");
		Assert.Equal(0f, O("HealthPickup(Clone)").transform.eulerAngles.x, 3);
		float z = O("HealthPickup(Clone)").transform.eulerAngles.z;
		Steps("wait 1");
		// One more wait lowers z by 90, wrapped into 0 to 360: 30 becomes 300.
		Assert.Equal(Mathf.Repeat(z - 90f, 360f), O("HealthPickup(Clone)").transform.eulerAngles.z, 1);
	}
}
