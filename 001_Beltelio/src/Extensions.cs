/*
 * Short extension methods that set an Image's color, alpha or active state, call an Action only
 * when it is non-null, set one local coordinate, and give float, Vector3 and Quaternion shorthands
 * for Unity's static helpers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
	public static void SetColor( this Image image, Color color ) {
		image.color = color;
	}
	public static void SetAlpha( this Image image, float alpha ) {
		// Color is a struct, so image.color returns a copy, and the alpha only takes effect once
		// the changed copy is assigned back. SetLocalPositionX works the same way.
		var color = image.color;
		color.a = alpha;
		image.color = color;
	}
	public static void SetActive( this Image image, bool active ) {
		// Toggles the Image's whole GameObject, so its children and other components are hidden
		// too.
		image.gameObject.SetActive( active );
	}
	public static void SafeInvoke( this Action action ) {
		if( action != null ) {
			action();
		}
	}
	public static void SetLocalPositionX( this Transform transform, float x ) {
		var position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}
	public static float MoveTowards( this float current, float target, float maxDelta ) {
		return Mathf.MoveTowards( current, target, maxDelta );
	}
	public static Vector3 Lerp( this Vector3 from, Vector3 to, float t ) {
		return Vector3.Lerp( from, to, t );
	}
	public static Vector3 ForwardVector( this Quaternion q ) {
		return q * Vector3.forward;
	}
	public static Vector3 UpwardVector( this Quaternion q ) {
		return q * Vector3.up;
	}
}
