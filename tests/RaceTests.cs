/*
 * Plays the race scene: the start lights and held cars, who crosses FinishLine first, respawns at
 * checkpoints, the AI's out-of-bounds reset and the ghost zone. Cars are spawned clones, so they
 * are looked up by the clone names kept in Car and Opponent. The waits are timed from the scene
 * start to fall on either side of the light sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : Play
{
	const string Car = "Car0(Clone)", Opponent = "Opponent0(Clone)";

	[Fact]
	public void StartHoldsEveryCarUntilTheLightsTurnGreen()
	{
		// At 1.2 s the player is on Spawn0, and Opponent1 is on Spawn2 following Waypoints1.
		Start("race", "pref CurrentLevel 3\nwait 1.2");
		Near(At("Spawn0"), At(Car));
		Near(At("Spawn2"), At("Opponent1(Clone)"));
		Assert.Equal(O("Waypoints1").GetComponent<RCC_AIWaypointsContainer>(), Get<RCC_AICarController>("Opponent1(Clone)").waypointsContainer);
		Assert.Equal(RigidbodyConstraints.FreezePositionZ, Get<Rigidbody>(Opponent).constraints);
		Assert.True(Shown("LightsPanel"));
		Assert.False(Shown("Controls"));
		Steps("wait 1.5");
		Assert.Equal("RedLight", Get<Image>("Light0").sprite.name);
		Assert.Null(Get<Image>("Light1").sprite);
		// By 5.9 s the last light is green, the freezes are lifted and the controls show, and by
		// 8.1 s the lights panel is gone.
		Steps("wait 3.2");
		Assert.Equal(RigidbodyConstraints.None, Get<Rigidbody>(Car).constraints);
		Assert.Equal(RigidbodyConstraints.None, Get<Rigidbody>(Opponent).constraints);
		Assert.Equal("GreenLight", Get<Image>("Light3").sprite.name);
		Assert.True(Shown("Controls"));
		Steps("wait 2.2");
		Assert.False(Shown("LightsPanel"));
	}

	[Fact]
	public void ThePlayerFirstOverTheLineWinsAndAfterAnOpponentLoses()
	{
		// A win at level 6 gives 400 points, unlocks level 7 and raises modelocks from 1 to 2.
		Start("race", "pref CurrentLevel 6\npref modelocks 1\nwait 6\ntrigger FinishLine Car0(Clone)");
		Assert.False(Get<RCC_CarControllerV3>(Car).canControl);
		Assert.True(Shown("MissionCompletePanel") && Shown("modeDialogue"));
		Assert.False(Shown("controlButtons"));
		Assert.Equal("400", Text("currentPoints"));
		Assert.Equal(7, Pref("UnlockedRaceLevels"));
		Assert.Equal(2, Pref("modelocks"));

		// Start wipes the prefs, so this run uses the default level, and the player crossing after
		// the opponent does not undo the loss.
		Start("race", "wait 6\ntrigger FinishLine Opponent0(Clone)\ntrigger FinishLine Car0(Clone)");
		Assert.False(Get<RCC_CarControllerV3>(Opponent).canControl);
		Assert.Equal("Opponent Wins...", Text("LevelFailInfo"));
		Assert.True(Shown("MissionFailPanel"));
		Assert.False(Shown("MissionCompletePanel"));
		Assert.Equal(1, Pref("LvlFailedAdCallDB"));
	}

	[Fact]
	public void RespawnFacesTheNextCheckpointUntilTheRaceIsOverAndTimeRunsOut()
	{
		// The 0.1 s pause at 1020,0,100 registers that spot as the respawn point, and leaving the
		// bounds later puts the car back there.
		Start("race", "pref CurrentLevel 1\nwait 6\nmove Car0(Clone) 1020 0 100\nwait 0.1\nmove Car0(Clone) 1100 0 150\ntrigger Car0(Clone) OutOfBounds");
		Near(new Vector3(1020f, 0f, 100f), At(Car));
		// The vector to Checkpoint2 equals the car's forward scaled by that distance only when the
		// car points straight at it.
		Near(At("Checkpoint2") - At(Car), O(Car).transform.rotation * Vector3.forward * Vector3.Distance(At("Checkpoint2"), At(Car)));
		Steps("click SkipBtn\nwait 121");
		Assert.True(Shown("timeFinishedPanel"));
		Assert.True(Get<Rigidbody>(Car).isKinematic);
		// After the time-out and a finish, neither ResetCar nor the boundary moves the car.
		Steps("trigger FinishLine Car0(Clone)\nmove Car0(Clone) 1100 0 150\nclick ResetCar\ntrigger Car0(Clone) OutOfBounds");
		Near(new Vector3(1100f, 0f, 150f), At(Car));

		// Short of the first checkpoint, the car is put on it, facing the second.
		Start("race", "wait 0.04\nmove Checkpoint0 0 0 50\nwait 0.1\nclick ResetCar");
		Near(new Vector3(0f, 0f, 50f), At(Car));
		Near(At("Checkpoint1") - At(Car), O(Car).transform.rotation * Vector3.forward * Vector3.Distance(At("Checkpoint1"), At(Car)));
	}

	[Fact]
	public void AnOpponentOutOfBoundsIsPutBackOnItsWaypointStandingStill()
	{
		Start("race", "wait 6\nmove Opponent0(Clone) 80 0 80");
		// The opponent is given speed first so that the test can see the reset bring it to a
		// standstill.
		Get<Rigidbody>(Opponent).velocity = new Vector3(0f, 0f, 30f);
		Steps("trigger Opponent0(Clone) AiOutOfBounds");
		Near(At("Waypoint0"), At(Opponent));
		Near(Vector3.zero, Get<Rigidbody>(Opponent).velocity);
	}

	[Fact]
	public void TheGhostZoneRidesOnAnOpponentAndMakesItTransparentForThePlayer()
	{
		Start("race", "wait 3.1\nmove Opponent0(Clone) 30 0 60\nwait 0.1");
		Near(At(Opponent), At("GhostZone"));
		var materials = Get<AiData>(Opponent).carMaterials;
		// Entering the zone gives every opponent material a transparent shader, and leaving it
		// restores the reflective one.
		Steps("trigger GhostZone Car0(Clone)");
		Assert.All(materials, m => Assert.Equal("Transparent/Bumped Specular", m.shader.name));
		Steps("leave GhostZone Car0(Clone)");
		Assert.All(materials, m => Assert.Equal("Reflective/Bumped Specular", m.shader.name));
	}
}
