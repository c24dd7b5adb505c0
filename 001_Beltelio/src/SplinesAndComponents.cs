/*
 * Builds time-parameterised 3D curves through points and adds small Unity components used around
 * them. A natural cubic spline solves for the acceleration at each inner point and makes one cubic
 * piece per pair of neighbouring points. A quadratic spline grows each piece greedily while its
 * error stays within a bound, and starts the next piece at the last piece's end position and
 * velocity. Both hand their piece lists to shared helpers that pick the piece for a time, sample
 * the curve at a fixed step, measure fit error and log pieces. The components wire a debug button,
 * find and apply materials by name, spin a crystal, and load an equipment table from JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NaturalCubicSpline : ISpline3d
{

	/// <summary>
	/// One piece per pair of neighbouring points, ordered by time; with one point or none the list
	/// stays empty.
	/// </summary>
	private List<CubicSplineInterval3d> intervals;

	/// <summary>
	/// Passes through every point, point i at times[i], with zero acceleration at both ends.
	/// </summary>
	public NaturalCubicSpline(IList<Vector3> points, IList<float> times)
	{
		this.Initialize(points, times);
	}

	public float BeginTime
	{
		get
		{
			// The curve starts where its first piece starts, which is times[0].
			return this.intervals[0].BeginT;
		}
	}

	public float EndTime
	{
		get
		{
			return this.intervals[this.intervals.Count - 1].EndT;
		}
	}

	public int IntervalCount
	{
		get
		{
			return this.intervals.Count;
		}
	}

	public Vector3 Evaluate(float t)
	{
		return SplineUtility.Evaluate<Vector3, CubicSplineInterval3d>(this.intervals, t);
	}

	public void Evaluate(List<Vector3> outputPoints, float stepT)
	{
		SplineUtility.Evaluate<Vector3, CubicSplineInterval3d>(this.intervals, outputPoints, stepT);
	}

	public void Dump()
	{
		SplineUtility.Dump(this.intervals);
	}

	private void Initialize(IList<Vector3> points, IList<float> times)
	{
		// Solves the tridiagonal system for the accelerations at the inner points (Thomas algorithm).
		int n = points.Count;
		// Entries 0 and n-1 are never written, so both ends keep zero acceleration, which makes
		// the spline natural.
		var accels = new Vector3[n];
		// c and d hold the forward-sweep coefficients; index 0 stays zero, so the first inner row
		// has no term from the row before it.
		var c = new float[n];
		var d = new Vector3[n];
		for (int i = 1; i < n - 1; i++)
		{
			float h0 = times[i] - times[i - 1];
			float h1 = times[i + 1] - times[i];
			// Six times the change in slope across point i. For points 0, 1, 0 at times 0, 1, 2
			// this is -12. The sweep then gives m = 4, c[1] = 0.25 and d[1] = -3.
			Vector3 rhs = ((points[i + 1] - points[i]) / h1 - (points[i] - points[i - 1]) / h0) * 6f;
			float m = 2f * (h0 + h1) - h0 * c[i - 1];
			c[i] = h1 / m;
			d[i] = (rhs - d[i - 1] * h0) / m;
		}
		// Back substitution runs downward from n-2 because accels[n-1] is already zero. In the
		// three-point example, accels[1] = -3.
		for (int i = n - 2; i >= 1; i--)
		{
			accels[i] = d[i] - accels[i + 1] * c[i];
		}
		this.intervals = new List<CubicSplineInterval3d>();
		// Each piece gets its own end points, end accelerations and end times, so neighbouring
		// pieces share position and acceleration at their common point.
		for (int i = 0; i < n - 1; i++)
		{
			this.intervals.Add(this.CreateInterval(points[i], points[i + 1], accels[i], accels[i + 1], times[i], times[i + 1]));
		}
	}

	private CubicSplineInterval3d CreateInterval(Vector3 point0, Vector3 point1, Vector3 accel0, Vector3 accel1, float t0, float t1)
	{
		return new CubicSplineInterval3d(point0, point1, accel0, accel1, t0, t1);
	}

}

public class NaturalCubicSpline1 : ISpline1d
{

	private List<CubicSplineInterval1d> intervals;

	public float BeginTime
	{
		get
		{
			return default(float);
		}
	}

	public float EndTime
	{
		get
		{
			return default(float);
		}
	}

	public int IntervalCount
	{
		get
		{
			return default(int);
		}
	}

	public void Dump()
	{
	}

	public float Evaluate(float t)
	{
		return default(float);
	}

	public void Evaluate(List<float> outputPoints, float stepT)
	{
	}

	private CubicSplineInterval1d CreateInterval(float point0, float point1, float accel0, float accel1, float t0, float t1)
	{
		return default(CubicSplineInterval1d);
	}

}

public class QuadSpline : ISpline3d
{

	private List<QuadSplineInterval3d> intervals;

	/// <summary>
	/// Fits quadratic pieces to the points, point i at times[i]. Each piece starts where the last one
	/// ended, with its velocity, and reaches as many points as it can while none is farther than
	/// maxError from it.
	/// </summary>
	public QuadSpline(IList<Vector3> points, IList<float> times, float maxError)
	{
		this.intervals = new List<QuadSplineInterval3d>();
		// A single point gives one zero-length piece, which holds that point at times[0].
		if (points.Count == 1)
		{
			this.intervals.Add(new QuadSplineInterval3d(points[0], times[0]));
			return;
		}
		int begin = 0;
		// The first piece starts with the slope of the first segment. For points 0 and 2 along x,
		// at times 0 and 1, v0 is (2, 0, 0).
		Vector3 v0 = (points[1] - points[0]) / (times[1] - times[0]);
		Vector3 p0 = points[0];
		while (begin < points.Count - 1)
		{
			int end = begin + 1;
			// The shortest piece, from begin to the next point, is always accepted even if it
			// misses inner points.
			QuadSplineInterval3d interval = this.CreateInterval(p0, points[end], v0, times[begin], times[end]);
			while (end + 1 < points.Count)
			{
				QuadSplineInterval3d longer = this.CreateInterval(p0, points[end + 1], v0, times[begin], times[end + 1]);
				// The error counts every point from begin to end+1, the end points included. The
				// piece is only lengthened while it stays within maxError.
				if (SplineUtility.EvaluateMaxError(longer, points, begin, end + 1) > maxError)
				{
					break;
				}
				interval = longer;
				end++;
			}
			this.intervals.Add(interval);
			// The next piece starts at this piece's end value and slope, so the curve stays
			// continuous in position and velocity across pieces.
			p0 = interval.Evaluate(interval.EndT);
			v0 = interval.EvaluateDerivative(interval.EndT);
			begin = end;
		}
	}

	public float BeginTime
	{
		get
		{
			return this.intervals[0].BeginT;
		}
	}

	public float EndTime
	{
		get
		{
			return this.intervals[this.intervals.Count - 1].EndT;
		}
	}

	public int IntervalCount
	{
		get
		{
			return this.intervals.Count;
		}
	}

	public void Dump()
	{
		SplineUtility.Dump(this.intervals);
	}

	public Vector3 Evaluate(float t)
	{
		return SplineUtility.Evaluate<Vector3, QuadSplineInterval3d>(this.intervals, t);
	}

	public void Evaluate(List<Vector3> outputPoints, float stepT)
	{
		SplineUtility.Evaluate<Vector3, QuadSplineInterval3d>(this.intervals, outputPoints, stepT);
	}

	private QuadSplineInterval3d CreateInterval(Vector3 p0, Vector3 p1, Vector3 v0, float t0, float t1)
	{
		// p(t) = a2 (t - t0)^2 + v0 (t - t0) + p0, reaching p1 at t1.
		float dt = t1 - t0;
		// Worked example: p0 = 0, v0 = 2, p1 = 4, t0 = 0, t1 = 1 give a2 = (4 - 0 - 2) / 1 = 2.
		// Then p(1) = 2 + 2 + 0 = 4. The expansion is centred on t0.
		return new QuadSplineInterval3d((p1 - p0 - v0 * dt) / (dt * dt), v0, p0, t0, t1, t0);
	}

}

public struct QuadSplineInterval3d : ISplineInterval<Vector3>
{

	/// <summary>
	/// Coefficients of a2 u^2 + a1 u + a0, where u = t - tCenter.
	/// </summary>
	private Vector3 a2;

	private Vector3 a1;

	private Vector3 a0;

	private float t0;

	private float t1;

	private float tCenter;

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

	public QuadSplineInterval3d(Vector3 a2, Vector3 a1, Vector3 a0, float t0, float t1, float tCenter) : this()
	{
		this.a2 = a2;
		this.a1 = a1;
		this.a0 = a0;
		this.t0 = t0;
		this.t1 = t1;
		this.tCenter = tCenter;
	}

	public QuadSplineInterval3d(Vector3 p, float t) : this()
	{
		// a2 and a1 stay zero from this(), so the piece is constant at p and has zero length.
		this.a0 = p;
		this.t0 = t;
		this.t1 = t;
		this.tCenter = t;
	}

	public Vector3 Evaluate(float t)
	{
		float u = t - this.tCenter;
		return this.a2 * (u * u) + this.a1 * u + this.a0;
	}

	public Vector3 EvaluateDerivative(float t)
	{
		// Derivative of the quadratic with respect to t. At t = tCenter it is just a1, the start
		// velocity passed by QuadSpline.
		return this.a2 * (2f * (t - this.tCenter)) + this.a1;
	}

	public override string ToString()
	{
		return string.Format("[{0}, {1}] about {2}: {3} u^2 + {4} u + {5}", this.t0, this.t1, this.tCenter, this.a2, this.a1, this.a0);
	}

}

internal struct QuadSplineInterval1d : ISplineInterval<float>
{

	private float a2;

	private float a1;

	private float a0;

	private float t0;

	private float t1;

	private float tCenter;

	public float BeginT
	{
		get
		{
			return default(float);
		}
	}

	public float EndT
	{
		get
		{
			return default(float);
		}
	}

	public QuadSplineInterval1d(float a2, float a1, float a0, float t0, float t1, float tCenter) : this()
	{
	}

	public QuadSplineInterval1d(float p, float t) : this()
	{
	}

	public float Evaluate(float t)
	{
		return default(float);
	}

	public float EvaluateDerivative(float t)
	{
		return default(float);
	}

	public override string ToString()
	{
		return default(string);
	}

}

public static class SplineUtility
{

	public static void Dump<IntervalType>(IList<IntervalType> intervals)
	{
		for (int i = 0; i < intervals.Count; i++)
		{
			Debug.Log(i + ": " + intervals[i]);
		}
	}

	/// <summary>
	/// Evaluates the interval that holds t; before the first or after the last, that end's interval.
	/// </summary>
	public static T Evaluate<T, IntervalType>(IList<IntervalType> intervals, float t) where IntervalType : ISplineInterval<T>
	{
		int i = 0;
		// Linear scan. Because the test is t > EndT, a t equal to a shared boundary goes to the
		// earlier piece. With pieces [0,1] and [1,3], t = 1 uses the first, t = 2 the second, and
		// t = 5 stops at the last piece and extends it.
		while (i < intervals.Count - 1 && t > intervals[i].EndT)
		{
			i++;
		}
		return intervals[i].Evaluate(t);
	}

	/// <summary>
	/// Appends the points every stepT from the begin time, and the end point.
	/// </summary>
	public static void Evaluate<T, IntervalType>(IList<IntervalType> intervals, List<T> outputPoints, float stepT) where IntervalType : ISplineInterval<T>
	{
		float begin = intervals[0].BeginT;
		float end = intervals[intervals.Count - 1].EndT;
		// Each time is computed as begin + k * stepT rather than by adding stepT each pass, so
		// rounding does not build up. Begin 0, end 1 and step 0.3 give 0, 0.3, 0.6 and 0.9, and
		// then 1 is added, five points in all.
		for (int k = 0; begin + k * stepT < end; k++)
		{
			outputPoints.Add(Evaluate<T, IntervalType>(intervals, begin + k * stepT));
		}
		outputPoints.Add(Evaluate<T, IntervalType>(intervals, end));
	}

	/// <summary>
	/// The interval is passed by read-only reference, and the generic constraint lets struct
	/// intervals be called through the interface without boxing.
	/// Largest distance of points[beginIndex..endIndex] from the interval, the points spread evenly in
	/// time over it.
	/// </summary>
	public static float EvaluateMaxError<IntervalType>(in IntervalType interval, IList<Vector3> points, int beginIndex, int endIndex) where IntervalType : ISplineInterval<Vector3>
	{
		float maxError = 0f;
		for (int i = beginIndex; i <= endIndex; i++)
		{
			// Point i is compared with the piece at a time spread evenly over [BeginT, EndT] by
			// index, not with times[i].
			maxError = Mathf.Max(maxError, (interval.Evaluate(TimeOf(interval.BeginT, interval.EndT, i, beginIndex, endIndex)) - points[i]).magnitude);
		}
		return maxError;
	}

	public static float EvaluateMaxError<IntervalType>(in IntervalType interval, IList<float> points, int beginIndex, int endIndex) where IntervalType : ISplineInterval<float>
	{
		float maxError = 0f;
		for (int i = beginIndex; i <= endIndex; i++)
		{
			maxError = Mathf.Max(maxError, Mathf.Abs(interval.Evaluate(TimeOf(interval.BeginT, interval.EndT, i, beginIndex, endIndex)) - points[i]));
		}
		return maxError;
	}

	private static float TimeOf(float beginT, float endT, int i, int beginIndex, int endIndex)
	{
		// Maps index i linearly from beginIndex..endIndex onto beginT..endT. For times 0 to 2 over
		// indices 3 to 5, i = 4 gives 1. A single index returns beginT, which avoids dividing by
		// zero.
		return endIndex == beginIndex ? beginT : beginT + (endT - beginT) * (i - beginIndex) / (endIndex - beginIndex);
	}

}

public class AdditiveDebugMenu : MonoBehaviour
{

	[SerializeField]
	private Button killEnemyButton;

	private void Start()
	{
		// The listener is added once, when the component starts.
		this.killEnemyButton.onClick.AddListener(this.OnClickKillEnemy);
	}

	private void OnClickKillEnemy()
	{
		// The Level is searched for in the scene on every click rather than kept.
		UnityEngine.Object.FindObjectOfType<Level>().Enemy.DebugKill();
	}

}

public class BladeMaterialHolder : MonoBehaviour
{

	[SerializeField]
	private Material[] materials;

	public Material Find(string name)
	{
		// Returns the first material whose name matches exactly, or null when none matches.
		return Array.Find(this.materials, m => m.name == name);
	}

}

public class BloodEffect : MonoBehaviour
{

	[SerializeField]
	private ParticleSystem particleSystem;

	[SerializeField]
	private ParticleSystemRenderer renderer;

	public void SetMaterial(Material material)
	{
		this.renderer.material = material;
	}

	public void Play()
	{
		this.particleSystem.Play();
	}

}

public class Crystal : MonoBehaviour
{

	[SerializeField]
	private Renderer renderer;

	[SerializeField]
	private Material[] materials;

	[SerializeField]
	private Vector3 angularVelocity;

	public Renderer Renderer
	{
		get
		{
			return this.renderer;
		}
	}

	public void ManualStart(string bladeMaterialName, Material materialOverride)
	{
		// A non-null override wins over the name lookup.
		if (materialOverride != null)
		{
			this.SetColor(materialOverride);
		}
		else
		{
			this.SetColor(bladeMaterialName);
		}
	}

	public void ManualUpdate(float deltaTime)
	{
		// Multiplying on the right turns the object about its own local axes by angles in degrees.
		// angularVelocity (0, 90, 0) with deltaTime 0.5 adds 45 degrees about local y.
		base.transform.localRotation = base.transform.localRotation * Quaternion.Euler(this.angularVelocity * deltaTime);
	}

	public void SetColor(string bladeMaterialName)
	{
		// If no material has that name, Array.Find gives null, and that null is what gets
		// assigned.
		this.SetColor(Array.Find(this.materials, m => m.name == bladeMaterialName));
	}

	public void SetColor(Material bladeMaterial)
	{
		this.renderer.material = bladeMaterial;
	}

}

[Serializable]
public class EquipTable
{

	[Serializable]
	public struct Entry
	{
		public int levelIndex;

		public string swordName;

		public string helmetName;

		public string bladeMaterialName;
	}

	[SerializeField]
	private Entry[] entries;

	/// <summary>
	/// Highest levelIndex in the table. It is filled only by Initialize, so a table not made by
	/// Load keeps 0.
	/// </summary>
	private int maxIndex;

	public static EquipTable Load(string name)
	{
		// Reads a TextAsset from Resources, parses its JSON into entries, and then finds maxIndex,
		// which Find needs.
		EquipTable table = JsonUtility.FromJson<EquipTable>(Resources.Load<TextAsset>(name).text);
		table.Initialize();
		return table;
	}

	/// <summary>
	/// The entry of the level; past the last level of the table, the table repeats.
	/// </summary>
	public Entry Find(int levelIndex)
	{
		// With entries 0 to 4, maxIndex is 4, so level 7 maps to 7 % 5 = 2. An index that has no
		// entry returns a default Entry, with null names and levelIndex 0.
		int index = levelIndex % (this.maxIndex + 1);
		return Array.Find(this.entries, e => e.levelIndex == index);
	}

	private void Initialize()
	{
		foreach (Entry entry in this.entries)
		{
			// maxIndex starts at 0, so levels wrap at the highest listed index plus one, even when
			// some indices are missing.
			this.maxIndex = Math.Max(this.maxIndex, entry.levelIndex);
		}
	}

}
