/*
 * Drives a sideways wheel of sword items and a set of colour items, and records the picks in
 * SelectedSwordName and SelectedBladeMaterialName. ManualStart must run first: it passes each item
 * its select callback, wires the cursor buttons and places the wheel on the saved sword. After
 * that the owner calls ManualUpdate every frame. The drag handlers, the cursor buttons and
 * ManualUpdate share rotation (in degrees) and rotationSpeed. The int cursor is the item the
 * spring aims for.
 */
using System.Collections;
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
    /// <summary>
    /// Index into items of the sword the wheel settles on; a rotation of -cursor*stepAngle puts
    /// that sword at the front.
    /// </summary>
    private int cursor = 0;
    /// <summary>
    /// Total travel of the wheel in degrees; rotation is held within [-angleRange, 0].
    /// </summary>
    private float angleRange;
    private BladeMaterialHolder bladeMaterialHolder;

    private SaveData saveData;

    public void ManualStart(Camera camera, SaveData saveData, Material bladeMaterial, BladeMaterialHolder bladeMaterialHolder)
    {
        this.saveData = saveData;
        this.bladeMaterialHolder = bladeMaterialHolder;
        SelectedSwordName = saveData.usingSwordName;
        SelectedBladeMaterialName = saveData.usingBladeMaterialName;
        foreach (var item in items)
        {
            item.ManualStart(this, OnSelect, saveData, bladeMaterial, lockedMaterial, swordScale, swordPosition);
        }
        foreach (var item in colorItems)
        {
            item.ManualStart(this, OnSelectColor, saveData, lockedMaterial);
        }
        leftCursor.ManualStart(OnLeftCursorDown);
        leftCursor.UpCallback = OnLeftCursorUp;
        rightCursor.ManualStart(OnRightCursorDown);
        rightCursor.UpCallback = OnRightCursorUp;
        // Example: 5 items with stepAngle 30 give angleRange 120, so rotation runs from 0 (first
        // item in front) to -120 (last item in front).
        angleRange = stepAngle * (items.Length - 1);
        // FindIndex returns -1 when the saved name matches no item, and the Max turns that into
        // the first item.
        cursor = Mathf.Max(System.Array.FindIndex(items, i => i.SwordName == SelectedSwordName), 0);
        rotation = -cursor * stepAngle;
        // With deltaTime 0 the spring and damping change nothing, so this call only lays the items
        // out at the saved position.
        ManualUpdate(camera, 0f);
    }

    /// <summary>
    /// The wheel springs towards the cursor's item (rotationK, rotationD; rotationDownD while held),
    /// bounces back at its ends, and lays the items around rotationCenter every stepAngle.
    /// </summary>
    public void ManualUpdate(Camera camera, float deltaTime)
    {
        if (!down)
        {
            // Springs toward the cursor's angle; while the pointer is held, the drag sets rotation
            // and only damping acts.
            rotationSpeed += (-cursor * stepAngle - rotation) * rotationK * deltaTime;
        }
        rotationSpeed *= 1f / (1f + (down ? rotationDownD : rotationD) * deltaTime);
        rotation += rotationSpeed * deltaTime;
        // Past an end, the wheel is put back on the limit and its speed is reversed and scaled,
        // e.g. bounciness 0.5 turns 100 into -50.
        if (rotation > 0f || rotation < -angleRange)
        {
            rotation = Mathf.Clamp(rotation, -angleRange, 0f);
            rotationSpeed = -rotationSpeed * bounciness;
        }
        rotationCenter.anchoredPosition = new Vector2(0f, rotationCenterOffset);
        for (int i = 0; i < items.Length; i++)
        {
            float angle = i * stepAngle + rotation;
            // Items lie on a circle of rotationRadius that touches the front at angle 0; with
            // radius 2, an item at 30 degrees sits at x 1 and z about 0.27, further back.
            items[i].transform.localPosition = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad) * rotationRadius, 0f, (1f - Mathf.Cos(angle * Mathf.Deg2Rad)) * rotationRadius);
            items[i].SetAngle(angle);
            items[i].ManualUpdate(deltaTime);
        }
        foreach (var item in colorItems)
        {
            item.ManualUpdate(deltaTime);
        }
    }

    public void AnimateDespawn()
    {
        StartCoroutine(CoDespawn());
    }

    private IEnumerator CoDespawn()
    {
        // Scale falls by 4 a second, so the shrink lasts about a quarter of a second before the
        // contents are hidden.
        for (float scale = 1f; scale > 0f; scale -= Time.deltaTime * 4f)
        {
            contentsRoot.localScale = Vector3.one * scale;
            yield return null;
        }
        contentsRoot.gameObject.SetActive(false);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        down = true;
    }

    /// <summary>
    /// A drag across the whole canvas turns the wheel once round.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        float delta = eventData.delta.x / canvasWidthByPixel * 360f;
        rotation += delta;
        rotationSpeed = delta / Mathf.Max(Time.deltaTime, 1e-3f);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        down = false;
        // Snaps to the nearest item: rotation -70 with stepAngle 30 gives 2.33, which rounds to 2
        // and is then clamped to a valid index.
        cursor = Mathf.Clamp(Mathf.RoundToInt(-rotation / stepAngle), 0, items.Length - 1);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        down = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        down = false;
    }

    /// <summary>
    /// Locked swords can't be chosen.
    /// </summary>
    private void OnSelect(SwordSelectionItem item)
    {
        if (!saveData.CheckedUnlocked(item.SwordName))
        {
            return;
        }
        SelectedSwordName = item.SwordName;
        // Moving the cursor makes the wheel spring to the tapped item.
        cursor = System.Array.IndexOf(items, item);
    }

    private void OnSelectColor(ColorSelectionItem item)
    {
        if (!saveData.CheckedUnlocked(item.BladeMaterialName))
        {
            return;
        }
        SelectedBladeMaterialName = item.BladeMaterialName;
        var material = bladeMaterialHolder.Find(item.BladeMaterialName);
        foreach (var swordItem in items)
        {
            // Locked items keep lockedMaterial, so only unlocked swords take the new colour.
            swordItem.TryChangeBladeMaterial(material);
        }
    }

    private void OnLeftCursorDown(string messageUnused)
    {
        // Lowering the cursor raises the target angle, so the speed gets a push in that same,
        // positive direction.
        cursor = Mathf.Max(cursor - 1, 0);
        rotationSpeed += cursorSencitivity;
    }

    private void OnLeftCursorUp(PointerEventData eventData)
    {
        down = false;
    }

    private void OnRightCursorDown(string messageUnused)
    {
        cursor = Mathf.Min(cursor + 1, items.Length - 1);
        rotationSpeed -= cursorSencitivity;
    }

    private void OnRightCursorUp(PointerEventData eventData)
    {
        down = false;
    }
}
