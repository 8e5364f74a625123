/*
 * Follows the player's progress through the current race level's checkpoints and puts the car back
 * on the route when it hits a "collider" trigger. Start reads the level from RaceModeIGM and
 * collects the checkpoint children as the path. Update then advances counter and Target as the car
 * comes within reach of each one. Respawn is also called by the manager's reset button.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerRaceScript : MonoBehaviour
{
    RCC_CarControllerV3 rccscript;
    RaceModeIGM managerScript;
    Rigidbody RB;
    public List<Transform> path;
    public Transform PathGroup;
    public Transform Target;
    public int counter;
    public bool smooth = true;
    public float damping = 6.0f;
    public float DstanceFromPoint = 1;

    // Start is called before the first frame update
    void Start()
    {
        rccscript = this.GetComponent<RCC_CarControllerV3>();
        managerScript = FindObjectOfType<RaceModeIGM>();
        // Relies on the manager having already set currentLevel; the path comes from that level's
        // checkpoints object.
        PathGroup = managerScript.LevlesScript[managerScript.currentLevel].checkpoints;
        GetPathPoints();
        Target = path[counter];
        RB = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {

        NextPoint();
    }
    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("collider"))
        {
            if(!managerScript.GameFinished)
            Respawn();
        }
    }


    void GetPathPoints()
    {
        // GetComponentsInChildren includes the parent itself, which is filtered out below; the
        // remaining children keep hierarchy order, and that order defines the route.
        Transform[] nodes = PathGroup.GetComponentsInChildren<Transform>();
        path = new List<Transform>();
        foreach (Transform node in nodes)
        {
            if (node != PathGroup)
            {
                path.Add(node);
            }
        }
    }

    public void NextPoint()
    {
        if (Vector3.Distance(transform.position, Target.position) <= DstanceFromPoint)
        {
            // counter stops at the last index, so Target stays on the final checkpoint once it is
            // reached.
            if (counter < path.Count - 1)
            {
                counter++;
                Target = path[counter];
            }
        }
    }
    /// <summary>
    /// Respawns at the previous checkpoint, facing the current one; short of the first
    /// checkpoint, at the first one, facing the second.
    /// </summary>
    public void Respawn()
    {
        if(!managerScript.GameFinished)
        {
            int last = counter > 0 ? counter - 1 : 0;
            RB.velocity = Vector3.zero;
            transform.position = path[last].position;
            managerScript.rccCamerascript.transform.position = path[last].position;

            // Example: counter 3 places the car on path[2] facing path[3]; counter 0 places it on
            // path[0] facing path[1]. The camera is moved along with the car so it does not trail
            // across the level.
            Vector3 relativePos = path[last + 1].position - transform.position;
            Quaternion targetRotation = Quaternion.LookRotation(relativePos);
            transform.rotation = targetRotation;
        }
     

    }
}
