using System;
using Beltelio;
using Beltelio.HyperCasual;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public partial class Main : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private float interstitialInterval;
    [SerializeField]
    private Player.Settings playerSettings;
    [SerializeField]
    private LocusDrawer.Settings locusSettings;
    [SerializeField]
    private float swordSpeed;
    [SerializeField]
    private float judgeWait;
    [SerializeField]
    private CameraSettings cameraSettings;
    [SerializeField]
    private MainUi mainUi;
    [SerializeField]
    private Camera camera;
    [SerializeField]
    private FullScreenInputHandler inputHandler;
    [SerializeField]
    private ParticleSystem hitEffectPrefab;
    [SerializeField]
    private int hitEffectCapacity;
    [SerializeField]
    private ParticleSystem lethalEffectPrefab;
    [SerializeField]
    private int lethalEffectCapacity;
    [SerializeField]
    private SystemService systemService;
    [SerializeField]
    private LocusDrawer locusDrawer;
    [SerializeField]
    private SwordSelection swordSelectionPrefab;
    [SerializeField]
    private NewSwordUi newSwordUiPrefab;
    [SerializeField]
    private Material[] defaultEnemyBladeMaterials;
    [SerializeField]
    private int envSceneChangeInterval;
    [SerializeField]
    private string[] envSceneNames;
    [SerializeField]
    private string defaultLevelTableName;
    [SerializeField]
    private string defaultEquipTableName;
    [SerializeField]
    private BladeMaterialHolder bladeMaterialHolder;
    [SerializeField]
    private int defaultSeVersion;
    private SystemService.AbTestEntry[] abTestEntries;
    private SaveData saveData;
    private const string saveDataKey = "saveData";
    private State state;
    private Level level;
    private int levelIndex;
    private int loadedLevelIndex;
    private const string levelIndexKey = "levelIndex";
    private bool pointerDown;
    private Vector2 prevPointer;
    private CameraController cameraController;
    private float playingTime;
    private float interstitialTimer;
    private bool physicsPaused;
    private SwordSelection swordSelection;
    private LevelTable levelTable;
    private EquipTable equipTable;
    private EnvScene envScene;
    private EquipSet enemyEquipSet;
    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown = true;
        if (state == State.Drawing) prevPointer = ToWorldPoint(eventData.position);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        pointerDown = false;
    }
    private void LoadSaveData()
    {
        if (PlayerPrefs.HasKey(saveDataKey))
        {
            var text = PlayerPrefs.GetString(saveDataKey);
            saveData = JsonUtility.FromJson<SaveData>(text);
        }
        else
        {
            saveData = new SaveData();
        }
    }
    private void SaveSaveData()
    {
        var text = JsonUtility.ToJson(saveData);
        PlayerPrefs.SetString(saveDataKey, text);
    }
    private void EquipHeroSword(string swordPrefabName, string bladeMaterialName)
    {
        saveData.equippedSwordPrefabName = swordPrefabName;
        saveData.equippedBladeMaterialName = bladeMaterialName;
        SaveSaveData();
    }
    private void OnSwordSelectButtonDown(string messageUnused)
    {
        if (state == State.Drawing) StartPlaying();
    }
    private void StartPlaying()
    {
        level.StartPlaying(playingTime);
        systemService.HideInstructionWindow();
        swordSelection.AnimateDespawn();
    }

    private enum AbTest
    {
        EquipOnGet = 1,
        Instruction = 2,
        SeVersion = 3,
        Count = 4,
    }

    [Serializable]
    private class CameraSettings
    {
        public float Stiffness;
        public float TopMargin;
        public float LeftMargin;
        public float RightMargin;
        public float BottomMargin;
        public Vector3 drawingViewVector;
        public Vector3 playingViewVector;
        public Vector3 settledViewVector;
        public Vector3 drawViewVector;
    }

    private class EquipSet
    {
        public Sword swordPrefab;
        public Material bladeMaterial;
        public Helmet helmetPrefab;
    }

    private class RefBool
    {
        public bool value;
    }

    private enum State
    {
        Drawing = 0,
        Playing = 1,
        Settled = 2,
        Draw = 3,
    }
}
