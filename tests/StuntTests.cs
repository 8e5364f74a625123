/*
 * Plays the stunt scene: the chosen car and level at start, the camera preview and skip, the clock
 * with its reward minute, checkpoints with the areas they hide, old-car limits, the finish and the
 * buttons. Car0(Clone) is the default car, so tests that pick another vehicle use that car's own
 * clone name. Prefs are wiped by each Start, so every run sets its level, car and options with
 * pref steps.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StuntTests : Play
{
	const string Car = "Car0(Clone)";

	[Fact]
	public void StartSpawnsTheChosenCarOnTheLevelAndParksTheCameraOnThePreview()
	{
		// Controls 2 selects accelerometer steering, and SoundControl 0 mutes the music.
		Start("stunt", "pref CurrentLevel 5\npref SelectedVehicle 1\npref Controls 2\npref SoundControl 0\nwait 0.1");
		Assert.True(Shown("Level 5"));
		Assert.False(O("Level 4").activeSelf);
		Near(new Vector3(5000f, 0f, 0f), At("Car1(Clone)"));
		Assert.Equal(200f, Get<RCC_CarControllerV3>("Car1(Clone)").maxspeed);
		Assert.StartsWith("Sky", RenderSettings.skybox.name);
		// The quality level follows system memory: 5 above 1024, otherwise 2.
		Assert.Equal(SystemInfo.systemMemorySize > 1024 ? 5 : 2, QualitySettings.GetQualityLevel());
		Assert.True(RCC_Settings.instance.useAccelerometerForSteering);
		Assert.Equal(0f, Get<AudioSource>("BackGroundMusic").volume);
		// Until the skip, the camera is parented to PreviewPoint and the controls stay hidden.
		Assert.Equal(O("PreviewPoint").transform, RCC_Camera.instance.transform.parent);
		Near(At("PreviewPoint"), RCC_Camera.instance.transform.position);
		Assert.False(Shown("Controls"));
		Assert.True(Shown("SkipButton"));
	}

	[Fact]
	public void SkipPutsTheCameraOnTheCarAndRunsTheCountdown()
	{
		Start("stunt", "pref CurrentLevel 4\npref Controls 1\nwait 0.1\nclick SkipBtn\nwait 1");
		Assert.Null(RCC_Camera.instance.transform.parent);
		// After the skip the camera is unparented and sits 2 up and 6 behind the car.
		Near(At(Car) + new Vector3(0f, 2f, -6f), RCC_Camera.instance.transform.position);
		Assert.True(Shown("Controls") && Shown("tutoObjects"));
		Assert.True(RCC_Settings.instance.useSteeringWheelForSteering);
		Assert.Equal("01:59", Text("TimeShow"));
		Assert.Equal(Color.green, Get<Text>("TimeShow").color);
		Steps("wait 104.5");
		// By 105.5 s after the skip, 14.5 s are left, shown as 00:14 in red.
		Assert.Equal("00:14", Text("TimeShow"));
		Assert.Equal(Color.red, Get<Text>("TimeShow").color);

		// Level 3 has no time limit, and tutoshow 1 keeps the tutorial hidden.
		Start("stunt", "pref CurrentLevel 3\npref tutoshow 1\nwait 0.1\nclick SkipBtn\nwait 200");
		Assert.Equal("UNLIMITED", Text("TimeShow"));
		Assert.False(Shown("tutoObjects"));
	}

	[Fact]
	public void TimeOutFreezesTheCarAndARewardGivesAMinuteOnce()
	{
		// 121 s after the skip the two minutes are up, so the panel shows and the car is made
		// kinematic.
		Start("stunt", "pref CurrentLevel 4\nwait 0.1\nclick SkipBtn\nwait 121");
		Assert.True(Shown("timeFinishedPanel"));
		Assert.True(Get<Rigidbody>(Car).isKinematic);
		// The button asks for a reward ad; a RewardWacthed of 1 then grants a minute, so one
		// second later 00:58 shows in green.
		Steps("click ExtraTimeBTN\npref RewardWacthed 1\nwait 1");
		Assert.Equal(1, Pref("RewardAdCallDB"));
		Assert.False(Get<Rigidbody>(Car).isKinematic);
		Assert.Equal("00:58", Text("TimeShow"));
		Assert.Equal(Color.green, Get<Text>("TimeShow").color);
		// A second time-out goes straight to the fail panel, and a RewardWacthed of 2 shows the
		// no-reward panel.
		Steps("wait 60");
		Assert.True(Shown("MissionFailPanel"));
		Assert.True(Get<Rigidbody>(Car).isKinematic);
		Steps("pref RewardWacthed 2\nwait 0.1");
		Assert.True(Shown("noRewardPanel"));
	}

	[Fact]
	public void CheckpointsHideTheAreaBehindAndRespawnPutsTheCarOnTheLast()
	{
		Start("stunt", "pref CurrentLevel 2\nwait 0.1\nmove Car0(Clone) 2020 0 100\nwait 0.1");
		Assert.False(O("Area0").activeSelf);
		Assert.True(O("Area1").activeSelf);
		// Reaching 2000,0,200 hides Area1; leaving the bounds, or pressing ResetCar, returns the
		// car to that checkpoint.
		Steps("move Car0(Clone) 2000 0 200\nwait 0.1\nmove Car0(Clone) 2050 0 250\ntrigger Car0(Clone) OutOfBounds");
		Assert.False(O("Area1").activeSelf);
		Near(new Vector3(2000f, 0f, 200f), At(Car));
		Steps("move Car0(Clone) 2050 0 250\nclick ResetCar");
		Near(new Vector3(2000f, 0f, 200f), At(Car));
		Assert.False(Shown("oldCarShowDialogue"));

		// Short of the first checkpoint, the car is put on it.
		Start("stunt", "wait 0.04\nmove Checkpoint0 0 0 50\nwait 0.1\ntrigger Car0(Clone) OutOfBounds");
		Near(new Vector3(0f, 0f, 50f), At(Car));
	}

	// The old-car limits, by level and car, in the spawn and in the respawn's dialogue.
	[Theory]
	[InlineData(3, 0, 200f, 7000f, null)]
	[InlineData(4, 0, 100f, 3500f, "BUY NEW CAR FROM MAIN MENU")]
	[InlineData(6, 1, 80f, 2800f, "BUY NEW MIGHTY CAR FROM MAIN MENU")]
	[InlineData(8, 2, 100f, 3200f, "BUY NEW BEAST CAR FROM MAIN MENU")]
	[InlineData(9, 1, 80f, 2800f, "BUY NEW MIGHTY CAR FROM MAIN MENU")]
	public void OldCarsAreSlowedAndToldSo(int level, int car, float maxspeed, float rpm, string text)
	{
		string name = "Car" + car + "(Clone)";
		// Level 3 leaves car 0 at 200 and 7000 with no dialogue, level 4 halves these to 100 and
		// 3500, car 1 at levels 6 and 9 gets 80 and 2800, and car 2 at level 8 gets 100 and 3200.
		Start("stunt", $"pref CurrentLevel {level}\npref SelectedVehicle {car}\nwait 0.1\nclick ResetCar");
		Assert.Equal(maxspeed, Get<RCC_CarControllerV3>(name).maxspeed, 3);
		Assert.Equal(rpm, Get<RCC_CarControllerV3>(name).maxEngineRPM, 3);
		Assert.Equal(text != null, Shown("oldCarShowDialogue"));
		if (text != null) Assert.EndsWith(text, Text("oldcarText"));
	}

	[Fact]
	public void FinishShowsTheCompletePanelWithPointsAndUnlocks()
	{
		// TotalPoints of 50 plus the level's 400 gives the 450 shown.
		Start("stunt", "pref CurrentLevel 6\npref SelectedVehicle 2\npref TotalPoints 50\nwait 0.1\nclick SkipBtn\ntrigger Car2(Clone) Finish\nwait 0.1");
		Assert.False(Get<RCC_CarControllerV3>("Car2(Clone)").canControl);
		// At the finish the car loses control and the camera moves to FinishView, while the panel
		// waits 3 s.
		Near(At("FinishView"), RCC_Camera.instance.transform.position);
		Assert.False(Shown("MissionCompletePanel") || Shown("Controls"));
		Steps("wait 3");
		Assert.True(Shown("MissionCompletePanel") && Shown("NextBTN") && Shown("modeDialogue"));
		Assert.Equal("400", Text("currentPoints"));
		Assert.Equal("450", Text("TotalPoints"));
		Assert.Equal(7, Pref("UnlockedLevels"));
		Assert.Equal(1, Pref("modelocks"));
	}

	[Fact]
	public void ButtonsPauseRestartAndToggleTheCamera()
	{
		// Pausing stops the clock, so after 5 s it still shows 02:00, and audio is muted.
		Start("stunt", "pref CurrentLevel 4\nwait 0.1\nclick SkipBtn\nclick PauseButton PausePanel\nwait 5");
		Assert.True(Shown("PausePanel"));
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("02:00", Text("TimeShow"));
		Steps("click ResumeButton PausePanel\nwait 1");
		Assert.False(Shown("PausePanel"));
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal("01:59", Text("TimeShow"));
		var manager = O("GameManager");
		// The wait gives the host a frame to load the restarted scene, and the GameManager found
		// afterwards is a new object.
		Steps("click RestartLevel\nwait 0.1");
		Assert.NotEqual(manager, O("GameManager"));
		Assert.Equal("stunt", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		Steps("click ActivatePanel noRewardPanel\nclick playButtonSound\nclick camAngleChange\nclick NextLevel");
		Assert.True(Shown("noRewardPanel"));
		Assert.True(Get<AudioSource>("ButtonClickSound").isPlaying);
		// camAngleChange switches the camera to 8 and 4, and a second press sets it back to 2.16
		// and 1.8.
		Assert.Equal((8f, 4f), (RCC_Camera.instance.TPSDistance, RCC_Camera.instance.TPSHeight));
		Assert.Equal(1, Pref("InGame"));
		Steps("click DeactivatePanel noRewardPanel\nclick camAngleChange");
		Assert.False(Shown("noRewardPanel"));
		Assert.Equal((2.16f, 1.8f), (RCC_Camera.instance.TPSDistance, RCC_Camera.instance.TPSHeight));
		Steps("click LoadScene menu\nwait 0.1");
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
}
