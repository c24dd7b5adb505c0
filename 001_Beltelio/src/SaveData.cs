using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveData
{
    public const string DefaultSwordName = "DefaultSword";
    public const string DefaultBladeMaterialName = "BlueBlade";

    [SerializeField]
    private string usingSwordName;
    [SerializeField]
    private string usingBladeMaterialName;
    [SerializeField]
    private string usingHelmetName;

    [SerializeField]
    private List<string> unlockedSwordNames;
    [SerializeField]
    private List<string> unlockedBladeMaterialNames;
    [SerializeField]
    private List<string> unlockedHelmetNames;
}
