using UnityEngine;

/// <summary>
/// Per-level race setup: finish camera pose, checkpoints, spawn points, AI count, waypoint sets,
/// preview camera and time limit.
/// </summary>
public class LevelDataRaceModeScript : MonoBehaviour
{
	public Transform finishCameraTargetPosition;

	public Transform checkpoints;

	public Transform[] spawnPoint;

	public int totalAICars;

	public GameObject[] CheckPointsArea;

	public Transform CameraPosition;

	public RCC_AIWaypointsContainer[] waypoints;

	public float LevelTimer = 120f;

	private void Start()
	{
	}
}
