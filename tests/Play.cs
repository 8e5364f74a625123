using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays a mode's scene as the example host builds it, from the host's own steps.
/// </summary>
public abstract class Play
{
	protected static void Start(string mode, string steps = "")
	{
		PlayerPrefs.DeleteAll();
		IngameManager.rewardAdShown = false;
		Time.timeScale = 1f;
		Program.Start(mode);
		Steps(steps);
	}

	protected static void Steps(string steps)
	{
		foreach (var line in steps.Split('\n')) Assert.True(Program.Step(line), line);
	}

	// Hits the car that many times, hard enough to count.
	protected static void Hit(string car, string by, int times)
	{
		for (int i = 0; i < times; i++) Steps($"hit \"{car}\" \"{by}\" 5");
	}

	protected static GameObject O(string name) => Program.Find(name);
	protected static T Get<T>(string name) => O(name).GetComponent<T>();
	protected static string Text(string name) => Get<Text>(name).text;
	protected static bool Shown(string name) => O(name).activeInHierarchy;
	protected static int Pref(string key) => PlayerPrefs.GetInt(key);
	protected static Vector3 At(string name) => O(name).transform.position;

	protected static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, was {actual}");
	}
}
