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
		// Flattened so only horizontal heading counts. A straight-up target gives zero error.
		forwardWorld.y = 0f;
		// Only the horizontal components affect this y value. Its sign picks the turn direction.
		float num2 = Vector3.Cross(q.ForwardVector(), forwardWorld).y;
		while (num2 > 3.1415926535897931)
		{
			num2 -= 6.2831855f;
		}
		while (num2 < -3.1415926535897931)
		{
			num2 += 6.2831855f;
		}
		float num3 = this.innerController.Update(num2, deltaTime);
		return Vector3.up * (float)Math.Max(Math.Min(num3, 3.1415926535897931), -3.1415926535897931);
	}

	public void ResetError()
	{
		this.innerController.ResetError();
	}

	private PidController1 innerController = new PidController1(6f, 0.5f, 0.2f);
}
