/*
 * Drives the derby scene through the host's text steps and reads the results off named objects:
 * spawning, the start countdown, health bars and wrecks, pickups, out-of-bounds chances, the win
 * and the clock. Start wipes the prefs, so each test sets its level with pref steps. Hit sends
 * hits of force 5, and a raw hit step of force 1 checks a hit that must not count. The waits are
 * picked to land on either side of each timed event.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DerbyTests : Play
{
	[Fact]
	public void StartSpawnsOpponentsWithTheirOwnBarsAndTheCountdownFreesThem()
	{
		Start("derby", "pref CurrentLevel 2\nwait 0.1");
		Near(At("Spawn1"), At("opponent Car0"));
		// Each opponent has its own bar: panel 1 follows Car1 and shares its image with that car's
		// script, while panel 0 has a different image.
		var bar = Get<FollowTarget>("PositionPanel 1");
		Assert.Equal(O("opponent Car1").transform, bar.target);
		Assert.Equal(bar.HealthImage, Get<aiDerbyScript>("opponent Car1").healthImage);
		Assert.NotEqual(bar.HealthImage, Get<FollowTarget>("PositionPanel 0").HealthImage);
		var ai = Get<RCC_AICarController>("opponent Car1");
		Assert.Equal(Get<RCC_AIWaypointsContainer>("Waypoints1"), ai.waypointsContainer);
		Assert.Equal(O("Player").transform, ai.targetChase);
		Assert.Equal((70f, 5f), (ai.maximumSpeed, ai.nextWaypointPassRadius));
		Assert.Contains(Get<MeshRenderer>("Arena0").material.name, new[] { "Sand", "Mud", "Snow" });
		Assert.Equal(("2", "2"), (Text("CarsLeftText"), Text("ChancesLeftText")));
		Assert.False(Get<RCC_CarControllerV3>("Player").canControl);
		Assert.Equal(RigidbodyConstraints.FreezePositionZ, Get<Rigidbody>("opponent Car0").constraints);
		Steps("wait 2");
		// After two more seconds, exactly one of the two opponents chases the player.
		Assert.Single(new[] { "opponent Car0", "opponent Car1" }, n => Get<RCC_AICarController>(n)._AIType == RCC_AICarController.AIType.ChasePlayer);
		Steps("click startTheRace\nwait 1.5");
		// The countdown reads 3 at 1.5 s after the click and START by 4.5 s, when control and the
		// position freeze are released.
		Assert.Equal(" 3 ", Text("StartRaceText"));
		Steps("wait 3");
		Assert.Equal(" START ", Text("StartRaceText"));
		Assert.True(Get<RCC_CarControllerV3>("Player").canControl && Get<RCC_CarControllerV3>("opponent Car0").canControl);
		Assert.Equal(RigidbodyConstraints.None, Get<Rigidbody>("opponent Car0").constraints);
		Assert.True(Shown("Controls"));
		Steps("wait 5.5");
		// By 10 s after the click a health pickup stands on one of its spawn points, which the
		// pickup test relies on.
		Assert.Contains(At("HealthPickup(Clone)"), new[] { At("HealthSpawn0"), At("HealthSpawn1") });
	}

	[Fact]
	public void HitsTakeHealthAndAHitAtZeroWrecksThePlayer()
	{
		Start("derby", "wait 0.1");
		var bar = Get<Image>("PlayerHealth");
		// Four force-5 hits leave 0.6 of the bar, drawn in yellow.
		Hit("Player", "opponent Car0", 4);
		Assert.Equal((0.6f, Color.yellow), (bar.fillAmount, bar.color));
		Assert.True(Shown("CrackPanel"));
		// The force-1 hit takes nothing: two wall hits later the bar reads 0.4, not lower.
		Steps("wait 1.1\nhit Player \"opponent Car0\" 1");
		Assert.False(Shown("CrackPanel"));
		Hit("Player", "Wall", 2);
		Assert.Equal((0.4f, Color.red), (bar.fillAmount, bar.color));
		Assert.True(Shown("Smoke"));
		Hit("Player", "Wall", 2);
		Assert.True(Shown("FireSmoke") && !Shown("Smoke"));
		Hit("Player", "opponent Car1", 2);
		Assert.Equal(0f, bar.fillAmount);
		// The hit that empties the bar does not wreck the car; the next one, taken at zero, does.
		Assert.True(Get<RCC_CarControllerV3>("Player").enabled);
		Hit("Player", "opponent Car1", 1);
		Assert.False(Get<RCC_CarControllerV3>("Player").enabled);
		Assert.NotNull(Get<Rigidbody>("RearRightWheel"));
		Assert.False(Shown("RearRightWheelCollider"));
		Assert.Equal(("Vehicle Destroyed", Color.red), (Text("StartRaceText"), Get<Text>("StartRaceText").color));
		Assert.False(Shown("MissionFailPanel"));
		Steps("wait 1.6");
		Assert.True(Shown("MissionFailPanel"));
	}

	// The pickup heals 40 up to 100, the bar's colour and the smoke follow, and the next pickup comes.
	[Theory]
	[InlineData(2, 1f, "green", false, false)]
	[InlineData(9, 0.5f, "yellow", false, false)]
	[InlineData(10, 0.4f, "red", true, false)]
	public void APickupHeals(int hits, float fill, string colour, bool smoke, bool fire)
	{
		Start("derby", "wait 0.1\nclick startTheRace\nwait 10");
		Hit("Player", "Wall", hits);
		Steps("trigger Player HealthPickup(Clone)");
		var bar = Get<Image>("PlayerHealth");
		// Two hits leave 0.8, so the heal stops at 1; nine leave 0.1 and reach 0.5; ten leave 0
		// and reach 0.4, red with smoke.
		Assert.Equal(fill, bar.fillAmount, 3);
		Assert.Equal(colour == "green" ? Color.green : colour == "yellow" ? Color.yellow : Color.red, bar.color);
		Assert.Equal((smoke, fire), (Shown("Smoke"), Shown("FireSmoke")));
		Assert.False(Shown("HealthPickup(Clone)"));
		Steps("wait 5.1");
		Assert.True(Shown("HealthPickup(Clone)"));
	}

	[Fact]
	public void LeavingTheArenaCostsAChanceUntilNoneIsLeft()
	{
		// The player is moved away first so that the reset to Spawn0 can be seen, and each leave
		// costs one chance.
		Start("derby", "pref CurrentLevel 1\nwait 0.1\nmove Player 1050 0 50\ntrigger Player OutOfBounds");
		Near(At("Spawn0"), At("Player"));
		Assert.Equal("1", Text("ChancesLeftText"));
		Steps("trigger Player OutOfBounds");
		Assert.Equal("0", Text("ChancesLeftText"));
		Assert.False(Shown("MissionFailPanel"));
		// Leaving with no chance left fails the level after a delay and asks for a failed-level
		// ad.
		Steps("trigger Player OutOfBounds\nwait 1.6");
		Assert.Equal("0", Text("ChancesLeftText"));
		Assert.True(Shown("MissionFailPanel"));
		Assert.Equal(1, Pref("LvlFailedAdCallDB"));
	}

	[Fact]
	public void WreckingEveryOpponentFinishesTheLevel()
	{
		Start("derby", "pref CurrentLevel 4\npref UnlockedDerbyLevels 2\nwait 0.1");
		var bar = Get<Image>("PositionPanel 0");
		Hit("opponent Car0", "Player", 4);
		Assert.Equal((0.6f, Color.yellow), (bar.fillAmount, bar.color));
		// Eleven hits in all wreck a car: ten empty its bar and the eleventh lands at zero.
		Hit("opponent Car0", "Player", 7);
		Assert.Equal("1", Text("CarsLeftText"));
		Assert.Equal("Opponent Destroyed", Text("StartRaceText"));
		Assert.False(Get<RCC_CarControllerV3>("opponent Car0").enabled);
		// A hit on the wrecked car is not counted again, so the count reaches 0 only when Car1 is
		// wrecked.
		Hit("opponent Car0", "Player", 1);
		Hit("opponent Car1", "Player", 11);
		Assert.Equal("0", Text("CarsLeftText"));
		// The complete panel shows between 2.9 and 3.1 s after the last wreck.
		Steps("wait 2.9");
		Assert.False(Shown("MissionCompletePanel"));
		Steps("wait 0.2");
		Assert.True(Shown("MissionCompletePanel"));
		Assert.Equal("100", Text("currentPoints"));
		Assert.Equal(5, Pref("UnlockedDerbyLevels"));
		Assert.NotNull(Host.Find("PositionPanel 0"));
		// Wrecked cars and their bars are gone by 10.3 s after the last wreck.
		Steps("wait 7.2");
		Assert.Null(Host.Find("opponent Car0"));
		Assert.Null(Host.Find("PositionPanel 0"));
	}

	[Fact]
	public void TheCountdownRunsOutARewardGivesAMinuteAndButtonsWork()
	{
		Start("derby", "pref CurrentLevel 3\nwait 0.1\nclick startTheRace\nwait 6");
		Assert.Equal("01:59", Text("TimeShow"));
		Steps("wait 120");
		Assert.True(Shown("timeFinishedPanel"));
		Assert.True(Get<Rigidbody>("Player").isKinematic);
		// The RewardWacthed pref unfreezes the car and adds a minute.
		Steps("pref RewardWacthed 1\nwait 0.1");
		Assert.False(Get<Rigidbody>("Player").isKinematic);
		Assert.Equal("00:59", Text("TimeShow"));
		Steps("click PauseButton PausePanel\nwait 5");
		Assert.Equal(("00:59", 0f), (Text("TimeShow"), AudioListener.volume));
		Steps("click ResumeButton PausePanel\nwait 1\nclick NextLevel");
		Assert.Equal("00:58", Text("TimeShow"));
		Assert.Equal(4, Pref("CurrentLevel"));
	}
}
