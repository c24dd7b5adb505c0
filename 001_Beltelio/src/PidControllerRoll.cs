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
		float num2 = Vector3.Dot(Vector3.Cross(q.UpwardVector(), upWorld), q.ForwardVector());
		while (num2 > 3.1415926535897931)
		{
			num2 -= 6.2831855f;
		}
		while (num2 < -3.1415926535897931)
		{
			num2 += 6.2831855f;
		}
		// Both the error and the result are negated around the inner controller.
		float num3 = -this.innerController.Update(-(float)num2, deltaTime);
		return q.ForwardVector() * (float)Math.Max(Math.Min(num3, 3.1415926535897931), -3.1415926535897931);
	}

	public void ResetError()
	{
		this.innerController.ResetError();
	}

	private PidController1 innerController = new PidController1(6f, 0.5f, 0.2f);
}
