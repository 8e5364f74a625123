/*
 * Tracks the player's progress through the current level's checkpoints, finishing the level on a
 * "finish" trigger and respawning on a "collider" trigger. Start builds the path from the children
 * of the level's checkpoints object. Update advances the target checkpoint and hides checkpoint
 * areas already passed. Respawn raises a static event before moving the car back.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    RCC_CarControllerV3 rccscript;
    IngameManager managerScript;
    Rigidbody RB;
    public List<Transform> path;
    public Transform PathGroup;
    public Transform Target;
    public int counter;
    public bool smooth = true;
    public float damping = 6.0f;
    public float DstanceFromPoint = 1;
    public delegate void oldCarDialogControl();
    /// <summary>
    /// Static, so subscribers hear respawns from every instance; Respawn invokes it directly.
    /// </summary>
    public static event oldCarDialogControl oldCarDialogControl_event;

    // Start is called before the first frame update
    void Start()
    {
        rccscript = this.GetComponent<RCC_CarControllerV3>();
        managerScript = FindObjectOfType<IngameManager>();
        PathGroup = managerScript.LevlesScript[managerScript.currentLevel].checkpoints;
        GetPathPoints();
        Target = path[counter];
        RB = GetComponent<Rigidbody>();
    }


    void Update()
    {
        NextPoint();
    }
    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("finish"))
        {
            // Player input is cut before the manager handles the finish.
            rccscript.canControl = false;
            managerScript.LevelFinished();
        }
        else if (col.CompareTag("collider"))

        {

            Respawn();
        }

    }
    void GetPathPoints()
    {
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
            if (counter < path.Count - 1)
            {
                if (counter > 0)
                {
                    // Each checkpoint's area is hidden one step later, when the car reaches the
                    // checkpoint after it. For example, reaching path[2] with counter 2 hides area
                    // 1 and targets path[3].
                    managerScript.LevlesScript[managerScript.currentLevel].CheckPointsArea[counter - 1].SetActive(false);
                }
                counter++;
                Target = path[counter];
            }
        }
    }
    /// <summary>
    /// This uses the checkpoint's own rotation, unlike the race version, which faces the next
    /// point. Short of the first checkpoint, it respawns at the first one.
    /// </summary>
    public void Respawn()
    {
        // Subscribers are notified before the car is moved.
        oldCarDialogControl_event(); // Dialogue Control
        int last = counter > 0 ? counter - 1 : 0;
        // Zeroing velocity stops the car carrying its old momentum into the respawn point, and the
        // camera is moved with it so it does not sweep across the level.
        RB.velocity = Vector3.zero;
        transform.position = path[last].position;
        managerScript.rccCamerascript.transform.position = path[last].position;
        transform.rotation = path[last].rotation;
    }
}
