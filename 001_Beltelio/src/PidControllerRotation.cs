/*
 * Adds three single-axis controllers into one angular vector: roll about the rotator's forward
 * axis, yaw about world up, and pitch about its right axis, each clamped to ±π before the sum. The
 * settings constructor gives all three the same settings; otherwise each keeps its default gains.
 */
using UnityEngine;

internal class PidControllerRotation
{
	public PidControllerRotation()
	{
	}

	public PidControllerRotation(PidSettings settings)
	{
		this.pitchController = new PidControllerPitch(settings);
		this.yawController = new PidControllerYaw(settings);
		this.rollController = new PidControllerRoll(settings);
	}

	public Vector3 ErrorSum
	{
		get
		{
			// Packed in the order x = roll, y = yaw, z = pitch.
			return new Vector3(this.rollController.ErrorSum, this.yawController.ErrorSum, this.pitchController.ErrorSum);
		}
	}

	public Vector3 Update(Quaternion q, Vector3 forwardWorld, Vector3 upWorld, float deltaTime)
	{
		return this.rollController.Update(q, upWorld, deltaTime) + this.yawController.Update(q, forwardWorld, deltaTime) + this.pitchController.Update(q, forwardWorld, deltaTime);
	}

	public void ResetError()
	{
		this.rollController.ResetError();
		this.yawController.ResetError();
		this.pitchController.ResetError();
	}

	private PidControllerPitch pitchController = new PidControllerPitch();

	private PidControllerYaw yawController = new PidControllerYaw();

	private PidControllerRoll rollController = new PidControllerRoll();
}
