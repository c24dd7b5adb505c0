/*
 * Test behaviour that turns a Rigidbody toward a target Transform's orientation. A PID rotation
 * controller, built from serialized settings, supplies torque on every physics step.
 */
using UnityEngine;

public class PidTest : MonoBehaviour
{
    [SerializeField]
    private PidSettings settings;

    [SerializeField]
    private Rigidbody rotator;

    [SerializeField]
    private Transform target;

    private PidControllerRotation controller;
    private PidControllerPitch pitchController;
    private PidControllerYaw yawController;
    private PidControllerRoll rollController;

    void Start()
    {
        // The controllers are built in Start from the shared settings asset, so they exist before
        // the first FixedUpdate call.
        controller = new PidControllerRotation(settings);

        pitchController = new PidControllerPitch(settings);
        yawController = new PidControllerYaw(settings);
        rollController = new PidControllerRoll(settings);
    }

    /// <summary>
    /// The controllers' torque turns the rotator towards the target's orientation.
    /// </summary>
    private void FixedUpdate()
    {
        // Runs once per physics step and uses the fixed timestep as dt. The rotator's current
        // rotation is compared with the target's forward and up vectors to give the torque.
        rotator.AddTorque(controller.Update(rotator.rotation, target.forward, target.up, Time.fixedDeltaTime));
    }
}
