using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NaturalCubicSpline : ISpline3d
{

	private List<CubicSplineInterval3d> intervals;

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

	public Vector3 Evaluate(float t)
	{
		return default(Vector3);
	}

	public void Evaluate(List<Vector3> outputPoints, float stepT)
	{
	}

	public void Dump()
	{
	}

	private void Initialize(IList<Vector3> points, IList<float> times)
	{
	}

	private CubicSplineInterval3d CreateInterval(Vector3 point0, Vector3 point1, Vector3 accel0, Vector3 accel1, float t0, float t1)
	{
		return default(CubicSplineInterval3d);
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

	/// <summary>
	/// The intervals are structs, so reading one from the list gives a copy; changing that copy
	/// does not update the stored interval.
	/// </summary>
	private List<QuadSplineInterval3d> intervals;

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

	public Vector3 Evaluate(float t)
	{
		return default(Vector3);
	}

	public void Evaluate(List<Vector3> outputPoints, float stepT)
	{
	}

	private QuadSplineInterval3d CreateInterval(Vector3 p0, Vector3 p1, Vector3 v0, float t0, float t1)
	{
		return default(QuadSplineInterval3d);
	}

}

public struct QuadSplineInterval3d : ISplineInterval<Vector3>
{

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

	/// <summary>
	/// Chaining to this() zero-fills every field before the body runs, so any coefficient or time
	/// the body leaves unset reads as zero.
	/// </summary>
	public QuadSplineInterval3d(Vector3 a2, Vector3 a1, Vector3 a0, float t0, float t1, float tCenter) : this()
	{
	}

	public QuadSplineInterval3d(Vector3 p, float t) : this()
	{
	}

	public Vector3 Evaluate(float t)
	{
		return default(Vector3);
	}

	public Vector3 EvaluateDerivative(float t)
	{
		return default(Vector3);
	}

	public override string ToString()
	{
		return default(string);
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
	}

	public static T Evaluate<T, IntervalType>(IList<IntervalType> intervals, float t) where IntervalType : ISplineInterval<T>
	{
		return default(T);
	}

	public static void Evaluate<T, IntervalType>(IList<IntervalType> intervals, List<T> outputPoints, float stepT) where IntervalType : ISplineInterval<T>
	{
	}

	/// <summary>
	/// The interval is passed by read-only reference, and the generic constraint lets struct
	/// intervals be called through the interface without boxing.
	/// </summary>
	public static float EvaluateMaxError<IntervalType>(in IntervalType interval, IList<Vector3> points, int beginIndex, int endIndex) where IntervalType : ISplineInterval<Vector3>
	{
		return default(float);
	}

	public static float EvaluateMaxError<IntervalType>(in IntervalType interval, IList<float> points, int beginIndex, int endIndex) where IntervalType : ISplineInterval<float>
	{
		return default(float);
	}

}

public class AdditiveDebugMenu : MonoBehaviour
{

	[SerializeField]
	private Button killEnemyButton;

	/// <summary>
	/// Unity calls Start once, before the first frame in which this component is enabled.
	/// </summary>
	private void Start()
	{
	}

	private void OnClickKillEnemy()
	{
	}

}

public class BladeMaterialHolder : MonoBehaviour
{

	[SerializeField]
	private Material[] materials;

	public Material Find(string name)
	{
		return default(Material);
	}

}

public class BloodEffect : MonoBehaviour
{

	/// <summary>
	/// These fields use the same names as inherited Component members and hide them, so references
	/// here go to the serialized fields.
	/// </summary>
	[SerializeField]
	private ParticleSystem particleSystem;

	[SerializeField]
	private ParticleSystemRenderer renderer;

	public void SetMaterial(Material material)
	{
	}

	public void Play()
	{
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

	/// <summary>
	/// These method names are not Unity messages, so the engine never calls them; whoever owns the
	/// crystal has to call them.
	/// </summary>
	public void ManualStart(string bladeMaterialName, Material materialOverride)
	{
	}

	public void ManualUpdate(float deltaTime)
	{
	}

	public void SetColor(string bladeMaterialName)
	{
	}

	public void SetColor(Material bladeMaterial)
	{
	}

}

/// <summary>
/// Serializable lets Unity save the table as a field of another serialized object, with the entries
/// array stored inline.
/// </summary>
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
	/// Unity serializes only public fields and fields marked SerializeField, so this value is never
	/// saved with the table and stays zero until code sets it.
	/// </summary>
	private int maxIndex;

	public static EquipTable Load(string name)
	{
		return default(EquipTable);
	}

	public Entry Find(int levelIndex)
	{
		return default(Entry);
	}

	private void Initialize()
	{
	}

}
