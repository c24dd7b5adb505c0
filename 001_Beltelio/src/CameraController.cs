using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows the fight: looks at the middle of the given points from the state's view vector, backing off
/// until every point lies inside the screen less its margins, and eases there with the stiffness.
/// </summary>
public class CameraController
{
	private Camera camera;

	public CameraController( Camera camera ) {
		this.camera = camera;
	}

	/// <summary>
	/// margins are fractions of the screen: left, right, top, bottom.
	/// </summary>
	public void ManualUpdate( float deltaTime, IList<Vector3> points, Vector3 viewVector, float stiffness, float leftMargin, float rightMargin, float topMargin, float bottomMargin, bool immediate ) {
		if( points.Count == 0 ) {
			return;
		}
		var min = points[ 0 ];
		var max = points[ 0 ];
		foreach( var p in points ) {
			min = Vector3.Min( min, p );
			max = Vector3.Max( max, p );
		}
		var center = ( min + max ) * 0.5f;
		var rotation = Quaternion.LookRotation( -viewVector );
		float tan = Mathf.Sin( camera.fieldOfView * 0.5f * Mathf.Deg2Rad ) / Mathf.Cos( camera.fieldOfView * 0.5f * Mathf.Deg2Rad );
		float aspect = Screen.width / ( float )Screen.height;
		float distance = viewVector.magnitude;
		foreach( var p in points ) {
			var local = Quaternion.Inverse( rotation ) * ( p - center );
			float horizontal = local.x < 0f ? -local.x / ( 1f - 2f * leftMargin ) : local.x / ( 1f - 2f * rightMargin );
			float vertical = local.y < 0f ? -local.y / ( 1f - 2f * bottomMargin ) : local.y / ( 1f - 2f * topMargin );
			distance = Mathf.Max( distance, Mathf.Max( horizontal / ( tan * aspect ), vertical / tan ) - local.z );
		}
		var goal = center + viewVector.normalized * distance;
		float t = immediate ? 1f : deltaTime * stiffness;
		camera.transform.position = Vector3.Lerp( camera.transform.position, goal, t );
		camera.transform.rotation = rotation;
	}
}
