using UnityEngine;

/// <summary>
/// One level's spawn point, checkpoints, camera anchors and time limit, read by IngameManager.
/// </summary>
public class LevelDataScript : MonoBehaviour
{
	public Transform finishCameraTargetPosition;

	public Transform checkpoints;

	public Transform spawnPoint;

	public GameObject[] CheckPointsArea;

	public Transform CameraPosition;

	public float LevelTimer = 120f;

	private void Start()
	{
	}
}
