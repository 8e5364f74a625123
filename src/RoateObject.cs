using UnityEngine;

/// <summary>
/// Spins the object around its local Z axis.
/// </summary>
public class RoateObject : MonoBehaviour
{
    public int RotationSpeed=10;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Rotates RotationSpeed degrees per second clockwise, as seen looking down +Z.
        transform.Rotate(-Vector3.forward * Time.deltaTime * RotationSpeed);

    }
}
