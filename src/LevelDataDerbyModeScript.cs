using UnityEngine;

/// <summary>
/// Per-level derby settings: spawn and health spawn points, AI count and speed, waypoint sets,
/// respawn time and time limit.
/// </summary>
public class LevelDataDerbyModeScript : MonoBehaviour
{
	public Transform[] spawnPoint;

	public Transform[] HealthSpawnPoint;

	public int totalAICars;

	public RCC_AIWaypointsContainer[] waypoints;

	public int enviornmentno;

	public float respawningTime;

	public int Aispeed;

	public float LevelTimer = 120f;

	public int nextwaypoinypassRadius = 5;

	private void Start()
	{
	}
}
