/*
 * Fits splines to point lists and draws them with two LineRenderers, one for the hero and one for
 * the enemy. ManualStart must run first, since it stores the settings and creates the hero point
 * list. Hero points arrive one by one and the whole list is refitted on each addition, while the
 * enemy locus is fitted once from a given list. Drawing samples the spline every
 * splineEvaluateStep.
 */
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

	public ISpline3d HeroSpline => heroSpline;
	public ISpline3d EnemySpline => enemySpline;

	public void ManualStart( Settings settings ) {
		this.settings = settings;
		heroDrawnPoints = new List<Vector3>();
		heroRenderer.SetWidth( settings.lineWidth, settings.lineWidth );
		enemyRenderer.SetWidth( settings.lineWidth, settings.lineWidth );
	}
	public void ClearHero() {
		heroDrawnPoints.Clear();
		// Dropping the spline as well means HeroSpline reads null until two equalized points exist
		// again.
		heroSpline = null;
		heroRenderer.positionCount = 0;
	}
	/// <summary>
	/// Adds a drawn point, then fits the hero's spline again to the points equalized every
	/// equalizeStep and draws it.
	/// </summary>
	public void AddHeroPoint( Vector3 point ) {
		heroDrawnPoints.Add( point );
		heroSpline = Fit( heroDrawnPoints );
		Draw( heroRenderer, heroSpline );
	}
	public void SetEnemyLocus( IList<Vector3> points ) {
		enemyDrawnPoints = points;
		enemySpline = Fit( points );
		Draw( enemyRenderer, enemySpline );
	}
	private ISpline3d Fit( IList<Vector3> points ) {
		var equalized = PolylineUtil.Equalize( points, settings.equalizeStep );
		// A single point gives no spline; Draw then leaves the line empty.
		if( equalized.Count < 2 ) {
			return null;
		}
		var times = new List<float>();
		for( int i = 0; i < equalized.Count; i++ ) {
			// Point i gets time i times equalizeStep; with a step of 0.1 and four points the times
			// are 0, 0.1, 0.2 and 0.3.
			times.Add( i * settings.equalizeStep );
		}
		return new QuadSpline( equalized, times, settings.splineMaxError );
	}
	private void Draw( LineRenderer renderer, ISpline3d spline ) {
		// Cleared first so that a null spline leaves no stale line behind.
		renderer.positionCount = 0;
		if( spline == null ) {
			return;
		}
		var points = new List<Vector3>();
		spline.Evaluate( points, settings.splineEvaluateStep );
		renderer.SetPositions( points.ToArray() );
	}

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
