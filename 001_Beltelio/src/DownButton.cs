/*
 * Turns Unity pointer events on a UI element into one string message, sent to the callback given
 * to ManualStart, which must run first. In press mode the message fires on pointer release, and
 * the graphic is tinted while the pointer is held. In click mode (useClick) the message fires on a
 * completed click instead. A drag between press and release cancels that fire. Optional per-event
 * callbacks, set through the properties, run before firing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class DownButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler {
	[SerializeField]
	private RectTransform rectTransform;
	[SerializeField]
	private string soundName;
	[SerializeField]
	private string message;
	[SerializeField]
	private bool useClick;
	[SerializeField]
	private Graphic graphic;
	[SerializeField]
	private Color downColor;
	private Action<PointerEventData> beginDragCallback;
	private Action<PointerEventData> dragCallback;
	private Action<PointerEventData> endDragCallback;
	private Action<PointerEventData> downCallback;
	private Action<PointerEventData> upCallback;
	private Action<PointerEventData> clickCallback;
	private Action<string> onFire;
	private Color defaultColor;
	/// <summary>
	/// Set when a drag begins and cleared on the next press or by Fire, so a drag suppresses only
	/// the next fire.
	/// </summary>
	private bool dragged;

	public Action<PointerEventData> BeginDragCallback { private get { return beginDragCallback; } set { beginDragCallback = value; } }
	public Action<PointerEventData> DragCallback { private get { return dragCallback; } set { dragCallback = value; } }
	public Action<PointerEventData> EndDragCallback { private get { return endDragCallback; } set { endDragCallback = value; } }
	public Action<PointerEventData> DownCallback { private get { return downCallback; } set { downCallback = value; } }
	public Action<PointerEventData> UpCallback { private get { return upCallback; } set { upCallback = value; } }
	public Action<PointerEventData> ClickCallback { private get { return clickCallback; } set { clickCallback = value; } }
	public RectTransform RectTransform => rectTransform;

	public void ManualStart( Action<string> onFire ) {
		this.onFire = onFire;

		// Captured once here so that OnPointerUp can restore the color after the press tint.
		defaultColor = graphic.color;
		dragged = false;
	}
	public void OnPointerDown( PointerEventData eventData ) {
		// Cleared even in click mode, so a drag from an earlier gesture cannot cancel this one.
		dragged = false;
		if( useClick ) {
			return;
		}

		if( DownCallback != null ) {
			DownCallback( eventData );
		}
		
		// A downColor left at its default, with all four channels zero, means no tint is applied.
		if( downColor != default( Color ) ) {
			graphic.color = downColor;
		}
	}
	public void OnPointerUp( PointerEventData eventData ) {
		if( useClick ) {
			return;
		}

		if( UpCallback != null ) {
			UpCallback( eventData );
		}
		
		graphic.color = defaultColor;
		Fire();
	}
	public void OnPointerClick( PointerEventData eventData ) {
		if( useClick == false ) {
			return;
		}

		if( ClickCallback != null ) {
			ClickCallback( eventData );
		}
		
		Fire();
	}
	public void OnBeginDrag( PointerEventData eventData ) {
		dragged = true;
		if( BeginDragCallback != null ) {
			BeginDragCallback( eventData );
		}
	}
	public void OnEndDrag( PointerEventData eventData ) {
		if( EndDragCallback != null ) {
			EndDragCallback( eventData );
		}
	}
	public void OnDrag( PointerEventData eventData ) {
		if( DragCallback != null ) {
			DragCallback( eventData );
		}
	}
	private void Fire() {
		// Example: press, drag, release runs OnBeginDrag and then OnPointerUp, so Fire sees
		// dragged, clears it and sends nothing.
		if( dragged ) {
			dragged = false;
			return;
		}

		// A null or empty message makes the button send nothing.
		if( string.IsNullOrEmpty( message ) == false ) {
			onFire( message );
		}
	}
}
