using UnityEngine;
using Beltelio.HyperCasual;
using System.Collections;
using UnityEngine.EventSystems;

public class NewSwordUi : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public bool Gotten { get; private set; }

    [SerializeField] private float swordScale;
    [SerializeField] private float canvasWidthByPixel;
    [SerializeField] private float cameraDistance;
    [SerializeField] private Vector3 swordOffset;
    [SerializeField] private float rotationRadius;
    [SerializeField] private float rotationK;
    [SerializeField] private float rotationD;
    [SerializeField] private float rotationDownD;
    [SerializeField] private Canvas canvas;
    [SerializeField] private RectTransform swordRoot;
    [SerializeField] private RectTransform contentsRoot;
    [SerializeField] private RewardButton acceptButton = null;
    [SerializeField] private DownButton declineButton = null;
    [SerializeField] private Crystal crystal;

    private Vector3 swordAngularVelocity;
    private Quaternion swordRotation;
    private SystemService systemService;
    private bool accepted;
    private bool declined;
    private bool down;
    private Camera camera;
    private Sword sword = null;

    public IEnumerator CoShow(Camera camera, SystemService systemService, Sword swordPrefab, Material bladeMaterial)
    {
        yield return null;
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

    public void OnDownAccept()
    {
    }

    public void OnDownDecline(string messageUnused)
    {
    }

    private void ManualUpdate(Camera camera, float deltaTime)
    {
    }
}
