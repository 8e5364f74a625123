/*
 * Runs the same checks against the stunt, race and derby scenes. The counters are prefs, so they
 * survive the scene reloads that RestartLevel causes within one test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the jobs rest on, in each manager's own copy of them.
public class RulesTests : Play
{
	[Theory]
	[InlineData("stunt", 1)]
	[InlineData("race", 1)]
	[InlineData("derby", 0)]
	public void EverySecondPauseAndEveryThirdRestartAskForAnAd(string mode, int restartAd)
	{
		Start(mode, "wait 0.1\nclick PauseButton PausePanel");
		// The first pause only counts (pausead 1); the second asks for an ad and resets the count.
		Assert.Equal((1, 0), (Pref("pausead"), Pref("PauseAdCallDB")));
		Steps("click ResumeButton PausePanel\nclick PauseButton PausePanel");
		Assert.Equal((0, 1), (Pref("pausead"), Pref("PauseAdCallDB")));
		Steps("click RestartLevel\nwait 0.1\nclick RestartLevel\nwait 0.1");
		Assert.Equal(0, Pref("LvlFailedAdCallDB"));
		Steps("click RestartLevel\nwait 0.1");
		// The third restart asks for an ad in stunt and race but not in derby, and restartclick
		// reads 0 afterwards in all three modes.
		Assert.Equal((restartAd, 0), (Pref("LvlFailedAdCallDB"), Pref("restartclick")));
	}

	/// <summary>
	/// In these rows a new unlock is level plus 1, a higher unlock is kept, level 9 unlocks nothing
	/// past itself, and derby level 9 pays 100.
	/// </summary>
	[Theory]
	[InlineData("stunt", 2, 0, 100, 3)]
	[InlineData("stunt", 5, 8, 400, 8)]
	[InlineData("stunt", 9, 5, 400, 5)]
	[InlineData("race", 9, 9, 400, 9)]
	[InlineData("derby", 9, 3, 100, 3)]
	public void PointsAddUpAndUnlocksNeverFallNorPassTheLastLevel(string mode, int level, int unlocked, int points, int unlockedAfter)
	{
		string key = mode == "stunt" ? "UnlockedLevels" : mode == "race" ? "UnlockedRaceLevels" : "UnlockedDerbyLevels";
		Start(mode, $"pref CurrentLevel {level}\npref {key} {unlocked}\npref TotalPoints 1000\nwait 6");
		if (mode == "stunt") Steps("trigger Car0(Clone) Finish");
		if (mode == "race") Steps("trigger FinishLine Car0(Clone)");
		if (mode == "derby")
		{
			Hit("opponent Car0", "Player", 11);
			Hit("opponent Car1", "Player", 11);
		}
		Steps("wait 3.1");
		Assert.Equal(points.ToString(), Text("currentPoints"));
		Assert.Equal(1000 + points, Pref("TotalPoints"));
		Assert.Equal(unlockedAfter, Pref(key));
		Assert.Equal(level < 9, Shown("NextBTN"));
	}

	[Theory]
	[InlineData("race", "click SkipBtn")]
	[InlineData("derby", "click startTheRace\nwait 5.2")]
	public void TheCountdownTurnsRedUnder15Seconds(string mode, string start)
	{
		// The wait lands just above the 15 s mark and the next one just below it, where the colour
		// turns red.
		Start(mode, "wait 0.1\n" + start + "\nwait 104.5");
		Assert.Equal(("00:15", Color.green), (Text("TimeShow"), Get<Text>("TimeShow").color));
		Steps("wait 1");
		Assert.Equal(("00:14", Color.red), (Text("TimeShow"), Get<Text>("TimeShow").color));
	}
}
