using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A full-screen UI target that hands its pointer events to its owner.
/// </summary>
public class FullScreenInputHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField]
	private MonoBehaviour owner;

	public void OnPointerDown( PointerEventData eventData ) {
		( owner as IPointerDownHandler )?.OnPointerDown( eventData );
	}
	public void OnPointerUp( PointerEventData eventData ) {
		( owner as IPointerUpHandler )?.OnPointerUp( eventData );
	}
}
