using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clamped uniform B-spline of a given degree over control points of type T (float or Vector3): it
/// starts at the first point, ends at the last and is pulled towards the others. Its parameter runs
/// from 0 to (point count - degree), one interval per unit.
/// </summary>
public class BSplineBase<T>
{
	private static readonly Func<T, float, T> scale;

	private static readonly Func<T, T, T> add;

	private T[] controlPoints;

	private float[] knots;

	private int degree;

	static BSplineBase()
	{
		if (typeof(T) == typeof(float))
		{
			scale = (Func<T, float, T>)(object)(Func<float, float, float>)((a, s) => a * s);
			add = (Func<T, T, T>)(object)(Func<float, float, float>)((a, b) => a + b);
		}
		else
		{
			scale = (Func<T, float, T>)(object)(Func<Vector3, float, Vector3>)((a, s) => a * s);
			add = (Func<T, T, T>)(object)(Func<Vector3, Vector3, Vector3>)((a, b) => a + b);
		}
	}

	public BSplineBase()
	{
	}

	public BSplineBase(IList<T> points, int degree)
	{
		this.controlPoints = new T[points.Count];
		points.CopyTo(this.controlPoints, 0);
		this.degree = Mathf.Clamp(degree, 0, points.Count - 1);
		int n = points.Count;
		this.knots = new float[n + this.degree + 1];
		for (int i = 0; i < this.knots.Length; i++)
		{
			this.knots[i] = Mathf.Clamp(i - this.degree, 0, n - this.degree);
		}
	}

	public float BeginTime
	{
		get
		{
			return 0f;
		}
	}

	public float EndTime
	{
		get
		{
			return this.controlPoints.Length - this.degree;
		}
	}

	public int IntervalCount
	{
		get
		{
			return this.controlPoints.Length - this.degree;
		}
	}

	/// <summary>
	/// De Boor's algorithm on the span that holds t.
	/// </summary>
	public virtual T Evaluate(float t)
	{
		t = Mathf.Clamp(t, this.BeginTime, this.EndTime);
		int k = Mathf.Clamp(Mathf.FloorToInt(t) + this.degree, this.degree, this.controlPoints.Length - 1);
		var d = new T[this.degree + 1];
		for (int j = 0; j <= this.degree; j++)
		{
			d[j] = this.controlPoints[j + k - this.degree];
		}
		for (int r = 1; r <= this.degree; r++)
		{
			for (int j = this.degree; j >= r; j--)
			{
				float left = this.knots[j + k - this.degree];
				float alpha = (t - left) / (this.knots[j + 1 + k - r] - left);
				d[j] = add(scale(d[j - 1], 1f - alpha), scale(d[j], alpha));
			}
		}
		return d[this.degree];
	}

	public void Evaluate(List<T> outputPoints, float stepT)
	{
		for (int k = 0; this.BeginTime + k * stepT < this.EndTime; k++)
		{
			outputPoints.Add(this.Evaluate(this.BeginTime + k * stepT));
		}
		outputPoints.Add(this.Evaluate(this.EndTime));
	}

	protected void Dump()
	{
		Debug.Log(string.Format("B-spline of degree {0}, {1} control points, knots {2}", this.degree, this.controlPoints.Length, string.Join(",", this.knots)));
	}
}
