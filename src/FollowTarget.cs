/*
 * Keeps this object at a fixed offset from its target each frame, facing a second transform, and
 * destroys itself once the target disappears.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowTarget : MonoBehaviour
{
	public Transform target;

	public Transform lookat;

	public Vector3 distance;

	public Image HealthImage;

	private void Start()
	{
	}

	private void Update()
	{
		if (target)
		{
			transform.position = target.position - distance;
		}
		else
		{
			DestroyTarget();
		}
		if (lookat)
		{
			transform.LookAt(lookat);
		}
	}

	public void DestroyTarget()
	{
		Destroy(gameObject);
	}
}
