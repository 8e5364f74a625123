using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opponent car for demolition mode: the player's hits lower Health and its floating health bar, and
/// a hit once health is at zero wrecks the car and takes it off the manager's count.
/// </summary>
public class aiDerbyScript : MonoBehaviour
{
    DerbyModeIGM managerScript;
    public Image healthImage;
    public int Health;
    public bool vehicleDestroyed;

    void Start()
    {
        managerScript = FindObjectOfType<DerbyModeIGM>();
    }

    /// <summary>
    /// Only the player's car, hitting faster than 2 units per second, does damage.
    /// </summary>
    public void OnCollisionEnter(Collision col)
    {
        if (col.collider.CompareTag("Player") && col.collider.name.Contains("Player"))
        {
            if (col.relativeVelocity.magnitude > 2)
            {
                if (Health > 0)
                {
                    Health -= 10;
                    healthImage.fillAmount = Health / 100f;
                    if (Health <= 60 && Health > 40 && healthImage.color != Color.yellow)
                    {
                        healthImage.color = Color.yellow;
                    }
                    else if (Health <= 40 && healthImage.color != Color.red)
                    {
                        healthImage.color = Color.red;
                    }
                }
                else if (!vehicleDestroyed)
                {
                    vehicleDestroyed = true;
                    tag = "Untagged";
                    GetComponent<RCC_CarControllerV3>().enabled = false;
                    managerScript.RemoveCar(gameObject);
                    // The wreck stays for 10 seconds; its health bar removes itself once it is gone.
                    Invoke("RemoveCar", 10);
                }
            }
        }
    }

    public void RemoveCar()
    {
        Destroy(this.gameObject);
    }
}
