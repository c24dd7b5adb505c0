/*
 * Serializable save state: the chosen sword and blade material names start at the default
 * constants, and lists record the unlocked names. CheckedUnlocked looks in both lists at once, so
 * a name found in either one counts. Unlock adds each given non-empty name once.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveData
{
    public const string DefaultSwordName = "DefaultSword";
    public const string DefaultBladeMaterialName = "BlueBlade";

    public string usingSwordName = DefaultSwordName;
    public string usingBladeMaterialName = DefaultBladeMaterialName;
    [SerializeField]
    private string usingHelmetName;

    [SerializeField]
    private List<string> unlockedSwordNames = new List<string>();
    [SerializeField]
    private List<string> unlockedBladeMaterialNames = new List<string>();
    [SerializeField]
    private List<string> unlockedHelmetNames;

    /// <summary>
    /// The default sword and blade are always unlocked.
    /// </summary>
    public bool CheckedUnlocked(string name)
    {
        return name == DefaultSwordName || name == DefaultBladeMaterialName || unlockedSwordNames.Contains(name) || unlockedBladeMaterialNames.Contains(name);
    }

    public void Unlock(string swordName, string bladeMaterialName)
    {
        // Null or empty names are skipped, and duplicates are not added; Unlock("X", null) adds
        // only X to the sword list.
        if (!string.IsNullOrEmpty(swordName) && !unlockedSwordNames.Contains(swordName)) unlockedSwordNames.Add(swordName);
        if (!string.IsNullOrEmpty(bladeMaterialName) && !unlockedBladeMaterialNames.Contains(bladeMaterialName)) unlockedBladeMaterialNames.Add(bladeMaterialName);
    }
}
