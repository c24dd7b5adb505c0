using System.Collections.Generic;
using UnityEngine;

public class LocusDrawer : MonoBehaviour
{
	[System.Serializable]
	public class Settings
	{
        public float lineWidth;
		public float equalizeStep;
		public float splineMaxError;
		public float splineEvaluateStep;
		public float zLerp;
    }

	[SerializeField]
	private LineRenderer heroRenderer;
	[SerializeField]
	private LineRenderer enemyRenderer;

	private Settings settings;

	private ISpline3d heroSpline;
	private ISpline3d enemySpline;

	private List<Vector3> heroDrawnPoints;
	private IList<Vector3> enemyDrawnPoints;

	[System.Serializable]
	public class LocusData
	{
		public List<Vector3> points;
	}

	private class Sample
	{
		public Vector3 positionZ0;
		public Vector3 minHitPoint;
		public Vector3 maxHitPoint;
		public GameObject minHitObject;
		public GameObject maxHitObject;
    }
}
