/*
 * Reports cars entering the finish trigger to the race manager, passing a running count of
 * opponents already finished as the position.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour
{
	public RaceModeIGM GameMAnager;

	public int position = 0;

	private void Start()
	{
		GameMAnager = FindObjectOfType<RaceModeIGM>();
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag("Player"))
		{
			GameMAnager.CheckPosition(position, 0, col.gameObject);
		}
		else if (col.CompareTag("opponent"))
		{
			GameMAnager.CheckPosition(position, 1, col.gameObject);
			position++;
		}
	}
}
