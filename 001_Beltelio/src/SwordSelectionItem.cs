using System;
using UnityEngine;

public class SwordSelectionItem : MonoBehaviour
{
    public string SwordName { get; private set; }

    [SerializeField] private DownButton button;

    private SwordSelection parent;
    private Action<SwordSelectionItem> onSelect;
    private Sword sword;

    public void ManualStart(SwordSelection parent, Action<SwordSelectionItem> onSelect, SaveData saveData, Material bladeMaterial, Material lockedMaterial, float swordScale, Vector3 swordOffset)
    {
    }

    public void ManualUpdate(float deltaTime)
    {
    }

    public void TryChangeBladeMaterial(Material bladeMaterial)
    {
    }

    public void SetAngle(float angle)
    {
    }

    public void OnSelect(string messageUnused)
    {
    }
}
