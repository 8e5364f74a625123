/*
 * Pins this object to the first AI car found, copying its position and rotation each frame, and
 * makes that car's materials transparent while a "Player"-tagged collider is inside this object's
 * trigger, restoring a reflective shader when it leaves.
 */
using UnityEngine;

public class OpponentFollow : MonoBehaviour
{
    private Transform target;
    public Material[] opponentMaterial;

    private void Start()
    {
        // Delayed three seconds so the AI car exists; until then target is null and the trigger
        // callbacks do nothing.
        Invoke("FindTarget", 3f);
    }

    private void Update()
    {
        if (target)
        {
            transform.position = target.position;
            transform.rotation = target.rotation;
        }
    }

    public void FindTarget()
    {
        target = GameObject.FindObjectOfType<RCC_AICarController>().transform;
        opponentMaterial = new Material[target.GetComponent<AiData>().carMaterials.Length];
        // The field now holds AiData's own array, so the shader swaps below change the car's
        // materials themselves.
        opponentMaterial = target.GetComponent<AiData>().carMaterials;
    }

    public void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" && target)
        {
            // The loop bound comes from the same array that opponentMaterial refers to, so indexes
            // stay in range.
            for (int i = 0; i < target.GetComponent<AiData>().carMaterials.Length; i++)
            {
                opponentMaterial[i].shader = Shader.Find("Transparent/Bumped Specular");
            }
        }
    }

    public void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player" && target)
        {
            for (int i = 0; i < target.GetComponent<AiData>().carMaterials.Length; i++)
            {
                // Undoes the transparency set on entry.
                opponentMaterial[i].shader = Shader.Find("Reflective/Bumped Specular");
            }
        }
    }
}
