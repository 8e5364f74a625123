// Stand-in for the car-controller package (not its code): the five RCC_ classes with only the members
// that src/ uses. Vehicle physics and AI driving are not rebuilt; the camera only keeps behind the car.
using System.Collections.Generic;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
	public bool canControl = true;
	public float maxspeed = 200f;
	public float maxEngineRPM = 7000f;
	public Transform FrontLeftWheelTransform, FrontRightWheelTransform, RearLeftWheelTransform, RearRightWheelTransform;
	public Transform FrontLeftWheelCollider, FrontRightWheelCollider, RearLeftWheelCollider, RearRightWheelCollider;
}

public class RCC_AICarController : MonoBehaviour
{
	public enum AIType { FollowWaypoints, ChasePlayer }

	public AIType _AIType;
	public RCC_AIWaypointsContainer waypointsContainer;
	public int currentWaypoint;
	public Transform targetChase;
	public bool derbymode;
	public float maximumSpeed = 100f;
	public float nextWaypointPassRadius = 40f;
}

public class RCC_AIWaypointsContainer : MonoBehaviour
{
	public List<Transform> waypoints = new List<Transform>();
}

public class RCC_Camera : MonoBehaviour
{
	public static RCC_Camera instance;
	public Transform playerCar;
	public float TPSDistance = 6f;
	public float TPSHeight = 2f;

	void Awake()
	{
		instance = this;
	}

	// While enabled, it stands TPSDistance behind and TPSHeight above the car, looking at it.
	void LateUpdate()
	{
		if (!playerCar)
			return;
		transform.position = playerCar.position + playerCar.rotation * new Vector3(0f, TPSHeight, -TPSDistance);
		transform.LookAt(playerCar);
	}
}

public class RCC_Settings
{
	public static RCC_Settings instance = new RCC_Settings();
	public bool useSteeringWheelForSteering;
	public bool useAccelerometerForSteering;
}
