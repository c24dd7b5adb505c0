using UnityEngine;

/// <summary>
/// PID controller on one value: output = kp * error + ki * (sum of error * dt) + kd * (d error / dt).
/// </summary>
internal class PidController1
{
	public float ErrorSum
	{
		get
		{
			return this.errorSum;
		}
	}

	public PidController1(float kp, float ki, float kd)
	{
		this.kp = kp;
		this.ki = ki;
		this.kd = kd;
	}

	public PidController1(PidSettings settings) : this(settings.kp, settings.ki, settings.kd)
	{
	}

	public float Update(float error, float deltaTime)
	{
		this.errorSum += error * deltaTime;
		float derivative = this.hasPrevError ? (error - this.prevError) / deltaTime : 0f;
		this.prevError = error;
		this.hasPrevError = true;
		return this.kp * error + this.ki * this.errorSum + this.kd * derivative;
	}

	public void ResetError()
	{
		this.errorSum = 0f;
		this.hasPrevError = false;
	}

	private float kp;

	private float ki;

	private float kd;

	private float errorSum;

	private float prevError;

	private bool hasPrevError;
}
