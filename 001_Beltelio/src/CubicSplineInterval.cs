/*
 * Evaluates one piece of a natural cubic spline from its two end points and the second derivatives
 * at its ends. Each end's acceleration is weighted by the cube of the distance from the other end,
 * and a linear part makes the piece pass through both points. NaturalCubicSpline builds a list of
 * these pieces from the accelerations it solves for.
 */
using UnityEngine;

/// <summary>
/// One piece of a natural cubic spline from point0 at t0 to point1 at t1, with the given
/// accelerations (second derivatives) at its ends.
/// </summary>
public struct CubicSplineInterval3d : ISplineInterval<Vector3>
{
	private Vector3 point0;

	private Vector3 point1;

	private Vector3 accel0;

	private Vector3 accel1;

	private float t0;

	private float t1;

	public float BeginT
	{
		get
		{
			return this.t0;
		}
	}

	public float EndT
	{
		get
		{
			return this.t1;
		}
	}

	public CubicSplineInterval3d(Vector3 point0, Vector3 point1, Vector3 accel0, Vector3 accel1, float t0, float t1)
	{
		this.point0 = point0;
		this.point1 = point1;
		this.accel0 = accel0;
		this.accel1 = accel1;
		this.t0 = t0;
		this.t1 = t1;
	}

	public Vector3 Evaluate(float t)
	{
		// h is zero when t0 equals t1, and then both methods divide by zero, so every piece needs
		// two distinct times.
		float h = this.t1 - this.t0;
		float a = this.t1 - t;
		float b = t - this.t0;
		// At t = t0, a = h and b = 0, giving accel0·h²/6 + (point0/h − accel0·h/6)·h = point0.
		// Likewise t = t1 gives point1.
		return this.accel0 * (a * a * a / (6f * h)) + this.accel1 * (b * b * b / (6f * h))
			+ (this.point0 / h - this.accel0 * (h / 6f)) * a + (this.point1 / h - this.accel1 * (h / 6f)) * b;
	}

	public Vector3 EvaluateDerivative(float t)
	{
		float h = this.t1 - this.t0;
		float a = this.t1 - t;
		float b = t - this.t0;
		// Exact derivative of Evaluate, because the cube terms become ±a²/(2h) and the linear
		// terms collapse to (point1 − point0)/h − (accel1 − accel0)·h/6.
		return this.accel1 * (b * b / (2f * h)) - this.accel0 * (a * a / (2f * h))
			+ (this.point1 - this.point0) / h - (this.accel1 - this.accel0) * (h / 6f);
	}

	public override string ToString()
	{
		return string.Format("[{0}, {1}] {2} -> {3}", this.t0, this.t1, this.point0, this.point1);
	}
}

public struct CubicSplineInterval1d
{
}
