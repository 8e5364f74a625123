/*
 * Sends an AI car back to the waypoint it is currently heading for whenever it enters a trigger
 * tagged aicollider, clearing its velocity first.
 */
using UnityEngine;

public class AiData : MonoBehaviour
{
    private RCC_AICarController AIControllerScript;

    public Material[]  carMaterials;
    private Rigidbody RB;
    public void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("aicollider"))
        {
            Respawn();
        }
    }

    private void Start()
    {

        RB = this.GetComponent<Rigidbody>();
        AIControllerScript = this.GetComponent<RCC_AICarController>();

    }

    public void Respawn()
    {
        RB.velocity = Vector3.zero;
        // Position and rotation both come from waypoints[currentWaypoint], so the car faces along
        // that waypoint's transform.
        this.transform.position = AIControllerScript.waypointsContainer.waypoints[AIControllerScript.currentWaypoint].position;
        this.transform.rotation = AIControllerScript.waypointsContainer.waypoints[AIControllerScript.currentWaypoint].rotation;
    }

}
