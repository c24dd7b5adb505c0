/*
 * One sword on the selection wheel. ManualStart loads the sword prefab whose Resources path is
 * this GameObject's name, and a button press reports back to SwordSelection through onSelect.
 */
using System;
using UnityEngine;

public class SwordSelectionItem : MonoBehaviour
{
    public string SwordName { get; private set; }

    [SerializeField] private DownButton button;

    private SwordSelection parent;
    private Action<SwordSelectionItem> onSelect;
    private Sword sword;

    private bool unlocked;

    /// <summary>
    /// Shows the sword named after this item, in the blade material, or in lockedMaterial while it is
    /// locked.
    /// </summary>
    public void ManualStart(SwordSelection parent, Action<SwordSelectionItem> onSelect, SaveData saveData, Material bladeMaterial, Material lockedMaterial, float swordScale, Vector3 swordOffset)
    {
        this.parent = parent;
        this.onSelect = onSelect;
        SwordName = name;
        // The unlock state is read only once, here; TryChangeBladeMaterial relies on it to keep
        // locked swords in lockedMaterial.
        unlocked = saveData.CheckedUnlocked(SwordName);
        button.ManualStart(OnSelect);
        sword = Instantiate(Resources.Load<Sword>(SwordName), transform);
        foreach (var collider in sword.GetComponentsInChildren<Collider>())
        {
            collider.enabled = false;
        }
        sword.transform.localScale = Vector3.one * swordScale;
        sword.transform.localPosition = swordOffset;
        sword.SetBladeMaterial(unlocked ? bladeMaterial : lockedMaterial);
    }

    public void ManualUpdate(float deltaTime)
    {
        // Spins the sword in place at 90 degrees a second, apart from the wheel's own movement.
        sword.transform.Rotate(Vector3.up, 90f * deltaTime);
    }

    public void TryChangeBladeMaterial(Material bladeMaterial)
    {
        if (unlocked)
        {
            sword.SetBladeMaterial(bladeMaterial);
        }
    }

    public void SetAngle(float angle)
    {
        // Yaws the item by the negative of its wheel angle, so an item 30 degrees round is turned
        // -30 degrees about up.
        transform.localRotation = Quaternion.Euler(0f, -angle, 0f);
    }

    public void OnSelect(string messageUnused)
    {
        onSelect(this);
    }
}
