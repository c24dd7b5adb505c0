using UnityEngine;
using UnityEngine.EventSystems;

public class SwordSelection : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public string SelectedSwordName { get; private set; }
    public string SelectedBladeMaterialName { get; private set; }

    [SerializeField] private float angleX;
    [SerializeField] private float angleY;
    [SerializeField] private Vector3 swordPosition;
    [SerializeField] private float swordScale;
    [SerializeField] private float rotationRadius;
    [SerializeField] private float rotationCenterOffset;
    [SerializeField] private float stepAngle;
    [SerializeField] private float canvasWidthByPixel;
    [SerializeField] private float cameraDistance;
    [SerializeField] private float rotationK;
    [SerializeField] private float rotationD;
    [SerializeField] private float rotationDownD;
    [SerializeField] private float cursorSencitivity;
    [SerializeField] private float bounciness;
    [SerializeField] private Canvas canvas;
    [SerializeField] private SwordSelectionItem[] items;
    [SerializeField] private ColorSelectionItem[] colorItems;
    [SerializeField] private RectTransform rotationCenter;
    [SerializeField] private RectTransform contentsRoot;
    [SerializeField] private DownButton leftCursor = null;
    [SerializeField] private DownButton rightCursor = null;
    [SerializeField] private Material lockedMaterial;

    private float rotationSpeed;
    private float rotation;
    private bool down;
    private int cursor = 0;
    private float angleRange;
    private BladeMaterialHolder bladeMaterialHolder;

    public void ManualStart(Camera camera, SaveData saveData, Material bladeMaterial, BladeMaterialHolder bladeMaterialHolder)
    {
    }

    public void ManualUpdate(Camera camera, float deltaTime)
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    private void OnSelect(SwordSelectionItem item)
    {
    }

    private void OnSelectColor(ColorSelectionItem item)
    {
    }

    private void OnLeftCursorDown(string messageUnused)
    {
    }

    private void OnLeftCursorUp(PointerEventData eventData)
    {
    }

    private void OnRightCursorDown(string messageUnused)
    {
    }

    private void OnRightCursorUp(PointerEventData eventData)
    {
    }
}
