/*
 * Offers one sword in a modal view that ends when the player accepts or declines. CoShow spawns a
 * collider-free copy of the prefab under swordRoot and wires both buttons, then runs ManualUpdate
 * once per frame until one of the two callbacks sets its flag. The pointer and drag handlers share
 * the down flag and the swordRotation/swordAngularVelocity pair with ManualUpdate. While the
 * pointer is held, OnDrag turns the sword directly; once it is released, ManualUpdate eases the
 * spin back to its idle speed. Only after accept does it wait for the rewarded ad and copy the
 * result into Gotten.
 */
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

    /// <summary>
    /// Shows the sword turning (a drag spins it) until accept, which plays a rewarded ad, or decline.
    /// Gotten tells whether the reward was received.
    /// </summary>
    public IEnumerator CoShow(Camera camera, SystemService systemService, Sword swordPrefab, Material bladeMaterial)
    {
        // These fields are set before the loop because ManualUpdate reads systemService and sword
        // every frame.
        this.camera = camera;
        this.systemService = systemService;
        Gotten = false;
        accepted = false;
        declined = false;
        sword = Instantiate(swordPrefab, swordRoot);
        // Colliders are switched off so the display copy takes no part in physics.
        foreach (var collider in sword.GetComponentsInChildren<Collider>())
        {
            collider.enabled = false;
        }
        sword.SetBladeMaterial(bladeMaterial);
        sword.transform.localScale = Vector3.one * swordScale;
        sword.transform.localPosition = swordOffset;
        swordRotation = Quaternion.identity;
        crystal.ManualStart(bladeMaterial.name, bladeMaterial);
        acceptButton.ManualStart(OnDownAccept, false, null, systemService.SoundManager);
        declineButton.ManualStart(OnDownDecline);
        // Gotten stays false when decline ends this loop, because only the accepted branch below
        // sets it.
        while (!accepted && !declined)
        {
            ManualUpdate(camera, Time.deltaTime);
            yield return null;
        }
        if (accepted)
        {
            yield return systemService.CoShowRewarded();
            Gotten = systemService.LastRewardedReceived;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        down = true;
    }

    /// <summary>
    /// A drag across the whole canvas spins the sword once round.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        // Example: with canvasWidthByPixel 1080, a 54-pixel drag to the right gives -18 degrees
        // about up.
        float angle = -eventData.delta.x / canvasWidthByPixel * 360f;
        swordRotation = Quaternion.AngleAxis(angle, Vector3.up) * swordRotation;
        // The velocity kept at release is the last frame's angle over its time, so -18 degrees in
        // 0.016 s becomes -1125 degrees a second. The 1e-3 floor avoids dividing by a zero delta
        // time.
        swordAngularVelocity = Vector3.up * (angle / Mathf.Max(Time.deltaTime, 1e-3f));
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        down = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        down = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        down = false;
    }

    public void OnDownAccept()
    {
        accepted = true;
    }

    public void OnDownDecline(string messageUnused)
    {
        declined = true;
    }

    /// <summary>
    /// Left alone, the spin springs back to rotationK degrees a second about up (rotationD; rotationDownD
    /// while held).
    /// </summary>
    private void ManualUpdate(Camera camera, float deltaTime)
    {
        if (!down)
        {
            // Each frame closes a share min(rotationD*deltaTime, 1) of the gap to the idle spin,
            // so rotationD 2 at 0.1 s closes 20%. The cap at 1 stops a long frame from
            // overshooting.
            swordAngularVelocity += (Vector3.up * rotationK - swordAngularVelocity) * Mathf.Min(rotationD * deltaTime, 1f);
            // The vector's magnitude is degrees a second and its direction is the axis, so this
            // frame's turn is speed times deltaTime about that direction.
            swordRotation = Quaternion.AngleAxis(swordAngularVelocity.magnitude * deltaTime, swordAngularVelocity) * swordRotation;
        }
        else
        {
            // While the pointer is held, only OnDrag turns the sword; here the stored velocity
            // just decays, e.g. rotationDownD 10 at 0.02 s multiplies it by 1/1.2.
            swordAngularVelocity *= 1f / (1f + rotationDownD * deltaTime);
        }
        sword.transform.localRotation = swordRotation;
        crystal.ManualUpdate(deltaTime);
        acceptButton.ManualUpdate(systemService.RewardedReady, deltaTime);
    }
}
