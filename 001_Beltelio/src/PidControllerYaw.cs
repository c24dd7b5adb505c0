/*
 * Turns the heading toward a target direction projected onto the horizontal plane, returning an
 * output about world up clamped to ±π.
 */
using System;
using UnityEngine;

internal class PidControllerYaw
{
	public PidControllerYaw()
	{
	}

	public PidControllerYaw(PidSettings settings)
	{
		this.innerController = new PidController1(settings);
	}

	public float ErrorSum
	{
		get
		{
			return this.innerController.ErrorSum;
		}
	}

	public Vector3 Update(Quaternion q, Vector3 forwardWorld, float deltaTime)
	{
		// Dropping y flattens the target, so pitch differences add no yaw error.
		forwardWorld.y = 0f;
		// Y of the cross product, whose sign tells the turn direction.
		float error = Vector3.Cross(q.ForwardVector(), forwardWorld).y;
		while (error > Math.PI)
		{
			error -= 6.2831855f;
		}
		while (error < -Math.PI)
		{
			error += 6.2831855f;
		}
		// Unlike roll and pitch, neither the error nor the output is negated here.
		float output = this.innerController.Update(error, deltaTime);
		return Vector3.up * (float)Math.Max(Math.Min(output, Math.PI), -Math.PI);
	}

	public void ResetError()
	{
		this.innerController.ResetError();
	}

	private PidController1 innerController = new PidController1(6f, 0.5f, 0.2f);
}
