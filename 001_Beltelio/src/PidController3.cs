/*
 * Runs a per-axis PID controller on Vector3 errors. Call Update once per step with that step's
 * error. The first call after construction or ResetError uses a zero derivative, because no
 * earlier error exists yet.
 */
using UnityEngine;

/// <summary>
/// The same PID controller as PidController1, on each axis of a Vector3.
/// </summary>
internal class PidController3
{
	public Vector3 ErrorSum
	{
		get
		{
			return this.errorSum;
		}
	}

	public PidController3(PidSettings settings)
	{
		this.settings = settings;
	}

	public Vector3 Update(Vector3 error, float deltaTime)
	{
		this.errorSum += error * deltaTime;
		// Once an earlier error exists, deltaTime must be above zero, or this division gives
		// infinity or NaN.
		Vector3 derivative = this.hasPrevError ? (error - this.prevError) / deltaTime : Vector3.zero;
		this.prevError = error;
		this.hasPrevError = true;
		return error * this.settings.kp + this.errorSum * this.settings.ki + derivative * this.settings.kd;
	}

	public void ResetError()
	{
		this.errorSum = Vector3.zero;
		this.hasPrevError = false;
	}

	private PidSettings settings;

	private Vector3 errorSum;

	private Vector3 prevError;

	private bool hasPrevError;
}
