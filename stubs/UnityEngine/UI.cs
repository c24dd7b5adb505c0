// Stand-in for Unity's UI and event system: graphics that hold colour, sprite and text, buttons and
// toggles with their events, and the EventSystem's pointer dispatch to the handler interfaces
// (ExecuteEvents: the first object upwards that handles the event gets it).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Down records the pressed object, Move begins and then continues its drag, and Up either ends
    /// the drag or clicks.
    /// </summary>
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action a) => listeners.Add(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T>
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> a) => listeners.Add(a);
        public void Invoke(T value) { foreach (var l in listeners.ToList()) l(value); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }
        public bool isOn;
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();
        /// <summary>
        /// The toggle flips even when interactable is false here, while Unity's Toggle ignores
        /// clicks then.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { isOn = !isOn; onValueChanged.Invoke(isOn); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
    }

    public struct RaycastResult { public GameObject gameObject; }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    /// <summary>Stand-in only for the input module: sends pointer events to handlers and, each frame, asks
    /// the raycasters.</summary>
    public static class EventSystem
    {
        private static GameObject pressed;
        private static bool dragging;
        private static Vector2 position;

        public static bool Send<T>(GameObject target, Action<T, PointerEventData> call, PointerEventData data) where T : class
        {
            for (var t = target ? target.transform : null; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => h is not Behaviour b || b.enabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) call(h, data);
                return true;
            }
            return false;
        }

        /// <summary>
        /// pressPosition is always the current position here, where Unity keeps the position of the
        /// press.
        /// </summary>
        private static PointerEventData Data(Vector2 delta) => new PointerEventData { position = position, delta = delta, pressPosition = position };

        public static void Down(GameObject target, Vector2 at)
        {
            position = at;
            Input.mousePosition = at;
            Input.mouseHeld = true;
            pressed = target;
            dragging = false;
            Send<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d), Data(Vector2.zero));
        }

        public static void Move(Vector2 at)
        {
            var delta = at - position;
            position = at;
            Input.mousePosition = at;
            if (pressed == null) return;
            // Any move, even of zero pixels, starts a drag here, whereas Unity waits for the drag
            // threshold.
            if (!dragging) { dragging = true; Send<IBeginDragHandler>(pressed, (h, d) => h.OnBeginDrag(d), Data(delta)); }
            Send<IDragHandler>(pressed, (h, d) => h.OnDrag(d), Data(delta));
        }

        public static void Up(bool click)
        {
            var target = pressed;
            Input.mouseHeld = false;
            pressed = null;
            if (target == null) return;
            Send<IPointerUpHandler>(target, (h, d) => h.OnPointerUp(d), Data(Vector2.zero));
            if (dragging) Send<IEndDragHandler>(target, (h, d) => h.OnEndDrag(d), Data(Vector2.zero));
            else if (click) Send<IPointerClickHandler>(target, (h, d) => h.OnPointerClick(d), Data(Vector2.zero));
            dragging = false;
        }

        internal static void RunRaycasters()
        {
            foreach (var r in Engine.Behaviours().OfType<BaseRaycaster>().ToList())
            {
                // The raycast results are dropped and choose no targets, unlike Unity, whose input
                // module sends events to the objects hit.
                r.Raycast(Data(Vector2.zero), new List<RaycastResult>());
            }
        }
    }
}
