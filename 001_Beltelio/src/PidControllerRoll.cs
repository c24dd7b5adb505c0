using System;
using UnityEngine;

internal class PidControllerRoll
{
	public PidControllerRoll()
	{
	}

	public PidControllerRoll(PidSettings settings)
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

	/// <summary>
	/// Wraps the error into [-π, π], feeds the inner controller, and clamps the output to ±π about
	/// the rotator's forward axis.
	/// </summary>
	public Vector3 Update(Quaternion q, Vector3 upWorld, float deltaTime)
	{
		float error = Vector3.Dot(Vector3.Cross(q.UpwardVector(), upWorld), q.ForwardVector());
		while (error > Math.PI)
		{
			error -= 6.2831855f;
		}
		while (error < -Math.PI)
		{
			error += 6.2831855f;
		}
		// Both the error and the result are negated around the inner controller.
		float output = -this.innerController.Update(-error, deltaTime);
		return q.ForwardVector() * (float)Math.Max(Math.Min(output, Math.PI), -Math.PI);
	}

	public void ResetError()
	{
		this.innerController.ResetError();
	}

	private PidController1 innerController = new PidController1(6f, 0.5f, 0.2f);
}
