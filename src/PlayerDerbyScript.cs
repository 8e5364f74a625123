/*
 * Tracks the player car's health in derby mode and drives its damage feedback and wreck. Pickup
 * triggers tagged "life" restore 40 health, capped at 100, while hard hits from opponents or
 * destructors take 10. Each change refreshes the manager's health bar fill and colour and toggles
 * the smoke and fire effects. Once health has reached zero, the next hard hit wrecks the car once:
 * the controller and wheel colliders are switched off, the wheel models become loose physics
 * bodies, the manager is told the mission failed, and the object is destroyed ten seconds later.
 * Every handler relies on the references Start caches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDerbyScript : MonoBehaviour
{
    RCC_CarControllerV3 rccscript;
    DerbyModeIGM managerScript;
    Rigidbody RB;
    /// <summary>
    /// Damage is only subtracted while this is above zero, so from a starting value that is a
    /// multiple of 10 it stops at exactly 0; pickups clamp it at 100.
    /// </summary>
    public int Health;
    public  Transform[] wheelModels;
    /// <summary>
    /// Set once when the car is wrecked, so the destruction sequence cannot run again on later
    /// collisions.
    /// </summary>
    public bool vehicleDestroyed;
    public GameObject SmokeBlast, Smoke, fireSmoke;

    // Start is called before the first frame update
    void Start()
    {
        rccscript = this.GetComponent<RCC_CarControllerV3>();
        managerScript = FindObjectOfType<DerbyModeIGM>();
        RB = GetComponent<Rigidbody>();
        // Replaces any inspector-assigned array with the controller's four wheel transforms, in
        // front-left, front-right, rear-left, rear-right order; the wreck code indexes all four.
        wheelModels = new Transform[4];
        wheelModels[0] = rccscript.FrontLeftWheelTransform;
        wheelModels[1] = rccscript.FrontRightWheelTransform;
        wheelModels[2] = rccscript.RearLeftWheelTransform;
        wheelModels[3] = rccscript.RearRightWheelTransform;
    }




    private void OnTriggerEnter(Collider col)
    {
        // Entering a "collider" trigger only notifies the manager; health is not changed here.
        if (col.CompareTag("collider"))
        {
            managerScript.playerHit();
        }
        if (col.CompareTag("life"))
        {
            col.gameObject.SetActive(false);
            managerScript.startSpawnHealthObj();
            // Example: health 30 plus 40 gives 70, which shows green with both smoke effects off;
            // health 80 plus 40 would be 120 and is clamped to 100.
            Health += 40;
            if (Health > 100)
            {
                Health = 100;
            }
            // Dividing by 100f keeps the result fractional; integer division would give 0 for
            // every value below 100.
            managerScript.HealthImage.fillAmount = Health / 100f;
            // Colour bands: above 60 is green, 41 to 60 is yellow, 40 and below is red. The colour
            // comparisons only skip assignments that would change nothing.
            if (Health <= 60 && Health > 40 && managerScript.HealthImage.color != Color.yellow)
            {
                managerScript.HealthImage.color = Color.yellow;

            }
            else if (Health <= 40 && managerScript.HealthImage.color != Color.red)
            {
                managerScript.HealthImage.color = Color.red;

            }
            else if (Health > 60)
            {
                managerScript.HealthImage.color = Color.green;
            }
            // Unlike the damage path, this covers every band, so healing above 40 turns both
            // effects off.
            if (Health <= 40 && Health > 20)
            {
                Smoke.SetActive(true);
                fireSmoke.SetActive(false);
            }
            else if (Health <= 20)
            {
                Smoke.SetActive(false);
                fireSmoke.SetActive(true);

            }
            else
            {
                Smoke.SetActive(false);
                fireSmoke.SetActive(false);
            }
        }
    }


    public void OnCollisionEnter(Collision col)
    {
        // The first contact point is where the blast force is applied if this hit wrecks the car.
        ContactPoint contact = col.contacts[0];
        // Both the tag and the name must mark the other collider as an opponent.
        if (col.collider.CompareTag("opponent") && col.collider.name.Contains("opponent"))
        {
            // Impacts with a relative speed of 2 or less do no damage.
            if (col.relativeVelocity.magnitude > 2)
            {
                // A hit that brings health to exactly 0 only damages the car; it is wrecked on the
                // next hard hit made while health is already at or below zero.
                if (Health > 0)
                {
                    managerScript.showCarckPanel();
                    Health -= 10;
                    managerScript.HealthImage.fillAmount = Health / 100f;
                    if (Health <= 60 && Health > 40 && managerScript.HealthImage.color != Color.yellow)
                    {
                        managerScript.HealthImage.color = Color.yellow;

                    }
                    else if (Health <= 40 && managerScript.HealthImage.color != Color.red)
                    {
                        managerScript.HealthImage.color = Color.red;

                    }
                    // The damage path only switches effects on as health falls: for example, 40 to
                    // 30 enables smoke, and 30 to 20 swaps it for fire.
                    if (Health <= 40 && Health > 20)
                    {
                        Smoke.SetActive(true);
                    }
                    else if (Health <= 20)
                    {
                        Smoke.SetActive(false);
                        fireSmoke.SetActive(true);

                    }
                }
                else if (Health <= 0 && !vehicleDestroyed)
                {
                    vehicleDestroyed = true;
                    // VelocityChange ignores mass, so the car gets a fixed world-space kick of 3
                    // up and 3 along z. It is applied at the contact point, so it also spins the
                    // car.
                    RB.AddForceAtPosition(new Vector3(0, 3, 3), contact.point, ForceMode.VelocityChange);
                    // Drops the car's tag, so tag comparisons against it no longer match.
                    tag = "Untagged";
                    rccscript.FrontLeftWheelCollider.gameObject.SetActive(false);
                    rccscript.FrontRightWheelCollider.gameObject.SetActive(false);
                    rccscript.RearLeftWheelCollider.gameObject.SetActive(false);
                    rccscript.RearRightWheelCollider.gameObject.SetActive(false);
                    rccscript.enabled = false;
                    Smoke.SetActive(false);
                    SmokeBlast.SetActive(true);
                    // With the wheel colliders off and the controller disabled, giving each wheel
                    // model its own Rigidbody and BoxCollider lets the wheels fall and roll loose
                    // as debris.
                    wheelModels[0].gameObject.AddComponent<Rigidbody>();
                    wheelModels[1].gameObject.AddComponent<Rigidbody>();
                    wheelModels[2].gameObject.AddComponent<Rigidbody>();
                    wheelModels[3].gameObject.AddComponent<Rigidbody>();

                    wheelModels[0].gameObject.AddComponent<BoxCollider>();
                    wheelModels[1].gameObject.AddComponent<BoxCollider>();
                    wheelModels[2].gameObject.AddComponent<BoxCollider>();
                    wheelModels[3].gameObject.AddComponent<BoxCollider>();

                    // Removal is delayed ten seconds so the blast and debris stay visible, while
                    // MissionFail runs immediately.
                    Invoke("RemoveCar", 10);
                    managerScript.MissionFail();
                }
            }

        }
        // Uses the same speed threshold, damage and wreck rules as for opponents, for any collider
        // tagged "destructor".
        if (col.collider.CompareTag("destructor") )
        {
            if (col.relativeVelocity.magnitude > 2)
            {
                if (Health > 0)
                {
                    managerScript.showCarckPanel();

                    Health -= 10;
                    managerScript.HealthImage.fillAmount = Health / 100f;
                    if (Health <= 60 && Health > 40 && managerScript.HealthImage.color != Color.yellow)
                    {
                        managerScript.HealthImage.color = Color.yellow;

                    }
                    else if (Health <= 40 && managerScript.HealthImage.color != Color.red)
                    {
                        managerScript.HealthImage.color = Color.red;

                    }
                    if (Health <= 40 && Health > 20)
                    {
                        Smoke.SetActive(true);
                    }
                    else if (Health <= 20)
                    {
                        Smoke.SetActive(false);
                        fireSmoke.SetActive(true);

                    }
                }
                else if (Health <= 0 && !vehicleDestroyed)
                {
                    vehicleDestroyed = true;
                    RB.AddForceAtPosition(new Vector3(0, 3, 3), contact.point, ForceMode.VelocityChange);
                    tag = "Untagged";
                    rccscript.FrontLeftWheelCollider.gameObject.SetActive(false);
                    rccscript.FrontRightWheelCollider.gameObject.SetActive(false);
                    rccscript.RearLeftWheelCollider.gameObject.SetActive(false);
                    rccscript.RearRightWheelCollider.gameObject.SetActive(false);
                    rccscript.enabled = false;
                    Smoke.SetActive(false);
                    SmokeBlast.SetActive(true);
                    wheelModels[0].gameObject.AddComponent<Rigidbody>();
                    wheelModels[1].gameObject.AddComponent<Rigidbody>();
                    wheelModels[2].gameObject.AddComponent<Rigidbody>();
                    wheelModels[3].gameObject.AddComponent<Rigidbody>();
                    wheelModels[0].gameObject.AddComponent<BoxCollider>();
                    wheelModels[1].gameObject.AddComponent<BoxCollider>();
                    wheelModels[2].gameObject.AddComponent<BoxCollider>();
                    wheelModels[3].gameObject.AddComponent<BoxCollider>();
                    Invoke("RemoveCar", 10);
                    managerScript.MissionFail();
                }
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it stops the delayed removal without any compile
    /// error.
    /// </summary>
    public void RemoveCar()
    {
        Destroy(this.gameObject);
    }
}
