using System;
using UnityEngine;

internal class PidControllerPitch
{
	public PidControllerPitch()
	{
	}

	public PidControllerPitch(PidSettings settings)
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
	/// Same wrap-and-clamp scheme as roll, but driven by the forward target. The output lies along
	/// the rotator's right axis.
	/// </summary>
	public Vector3 Update(Quaternion q, Vector3 forwardWorld, float deltaTime)
	{
		float error = Vector3.Dot(Vector3.Cross(q.ForwardVector(), forwardWorld), q * Vector3.right);
		while (error > Math.PI)
		{
			error -= 6.2831855f;
		}
		while (error < -Math.PI)
		{
			error += 6.2831855f;
		}
		// Error and result are negated around the inner controller, as in roll.
		float output = -this.innerController.Update(-error, deltaTime);
		return q * Vector3.right * (float)Math.Max(Math.Min(output, Math.PI), -Math.PI);
	}

	public void ResetError()
	{
		this.innerController.ResetError();
	}

	private PidController1 innerController = new PidController1(6f, 0.5f, 0.2f);
}
