/*
 * Runs a level loop for a sword duel. Each level starts in Drawing, where pointer input traces the
 * hero's locus and a sword selection UI changes the saved equipment. The sword select button
 * starts Playing. Update then watches the level for a winner, or for an ended locus plus judgeWait
 * seconds, and starts CoSettle, which ends by calling LoadLevel for the next or the same level.
 * Save data and the level index are stored in PlayerPrefs, and the service ManualStart calls in
 * Start must run before the first LoadLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltelio;
using Beltelio.HyperCasual;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public partial class Main : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Seconds, compared against interstitialTimer, which adds Time.deltaTime every frame in every
    /// state.
    /// </summary>
    [SerializeField]
    private float interstitialInterval;
    [SerializeField]
    private Player.Settings playerSettings;
    [SerializeField]
    private LocusDrawer.Settings locusSettings;
    [SerializeField]
    private float swordSpeed;
    /// <summary>
    /// Seconds used both as the delay before a draw is declared and as each pause inside CoSettle.
    /// </summary>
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
    /// <summary>
    /// Number of consecutive levels sharing one env scene; LoadLevel divides by it, so it must not
    /// be zero.
    /// </summary>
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
    /// <summary>
    /// Order matters: LoadLevel reads entries 1 and 2, CoSettle reads entry 0.
    /// </summary>
    private SystemService.AbTestEntry[] abTestEntries;
    private SaveData saveData;
    private const string saveDataKey = "saveData";
    private State state;
    private Level level;
    private int levelIndex;
    /// <summary>
    /// levelIndex as of the previous LoadLevel, kept so LoadLevel can tell whether the env scene
    /// must change.
    /// </summary>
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
    /// <summary>
    /// Time since the locus ended during Playing, reset to zero by LoadLevel.
    /// </summary>
    private float judgeTimer;
    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown = true;
        // Pressing only starts a stroke while drawing, and each new press clears the previous hero
        // locus so the path is replaced rather than extended.
        if (state == State.Drawing)
        {
            prevPointer = ToWorldPoint(eventData.position);
            locusDrawer.ClearHero();
            locusDrawer.AddHeroPoint(prevPointer);
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        pointerDown = false;
    }
    private void LoadSaveData()
    {
        // Without a stored key a fresh SaveData is used; the level index is kept under its own
        // key, not in this JSON.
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
    /// <summary>
    /// Persists the choice first, then applies it to the level currently loaded.
    /// </summary>
    private void EquipHeroSword(string swordPrefabName, string bladeMaterialName)
    {
        saveData.usingSwordName = swordPrefabName;
        saveData.usingBladeMaterialName = bladeMaterialName;
        SaveSaveData();
        level.EquipHeroSword(Resources.Load<Sword>(swordPrefabName), bladeMaterialHolder.Find(bladeMaterialName));
    }
    private void OnSwordSelectButtonDown(string messageUnused)
    {
        // Presses outside Drawing are ignored, so the level cannot be started twice.
        if (state == State.Drawing) StartPlaying();
    }
    private void StartPlaying()
    {
        level.StartPlaying(playingTime);
        mainUi.HideInstruction();
        swordSelection.AnimateDespawn();
        mainUi.HideSwordSelectButton();
        // Set last, so Update's Playing branch begins on the next frame.
        state = State.Playing;
    }

    private void Start()
    {
        LoadSaveData();
        levelIndex = PlayerPrefs.GetInt(levelIndexKey, 0);
        // Ids come from the AbTest values, 1 to 3.
        abTestEntries = new[]
        {
            SystemService.AbTestEntry.CreateBool((int)AbTest.EquipOnGet, "EquipOnGet"),
            SystemService.AbTestEntry.CreateBool((int)AbTest.Instruction, "Instruction"),
            SystemService.AbTestEntry.CreateBool((int)AbTest.SeVersion, "SeVersion"),
        };
        systemService.ManualStart(abTestEntries, null);
        mainUi.ManualStart(OnSwordSelectButtonDown, systemService);
        levelTable = JsonUtility.FromJson<LevelTable>(Resources.Load<TextAsset>(defaultLevelTableName).text);
        equipTable = EquipTable.Load(defaultEquipTableName);
        cameraController = new CameraController(camera);
        locusDrawer.ManualStart(locusSettings);
        LoadLevel();
    }

    /// <summary>
    /// Loads the level at levelIndex: the env scene of its group of levels, the level prefab named in
    /// the level table, the hero's saved equipment, the enemy's from the equip table.
    /// </summary>
    private void LoadLevel()
    {
        // The old level and selection UI are destroyed before new ones are created, so only one of
        // each exists.
        if (level != null) Destroy(level.gameObject);
        if (swordSelection != null) Destroy(swordSelection.gameObject);
        // For example, with an interval of 5 and 3 scene names, level 12 gives 12 / 5 = 2 and 2 %
        // 3 = 2, and level 15 gives 3 % 3 = 0, so the scenes cycle.
        int envIndex = levelIndex / envSceneChangeInterval % envSceneNames.Length;
        int loadedEnvIndex = loadedLevelIndex / envSceneChangeInterval % envSceneNames.Length;
        // On the first call envScene is null, so a scene loads even though loadedLevelIndex equals
        // levelIndex.
        if (envScene == null || envIndex != loadedEnvIndex)
        {
            if (envScene != null) SceneManager.UnloadSceneAsync(envSceneNames[loadedEnvIndex]);
            SceneManager.LoadScene(envSceneNames[envIndex], LoadSceneMode.Additive);
            envScene = FindObjectOfType<EnvScene>();
            envScene.Apply(camera);
        }
        loadedLevelIndex = levelIndex;

        var entry = equipTable.Find(levelIndex);
        enemyEquipSet = new EquipSet
        {
            swordPrefab = string.IsNullOrEmpty(entry.swordName) ? null : Resources.Load<Sword>(entry.swordName),
            bladeMaterial = string.IsNullOrEmpty(entry.bladeMaterialName) ? defaultEnemyBladeMaterials[levelIndex % defaultEnemyBladeMaterials.Length] : bladeMaterialHolder.Find(entry.bladeMaterialName),
            helmetPrefab = string.IsNullOrEmpty(entry.helmetName) ? null : Resources.Load<Helmet>(entry.helmetName),
        };
        var heroBladeMaterial = bladeMaterialHolder.Find(saveData.usingBladeMaterialName);
        // Level names wrap, so with 10 names level 12 reuses the name at index 2.
        level = Instantiate(Resources.Load<Level>(levelTable.levelNames[levelIndex % levelTable.levelNames.Length]));
        // A true test value keeps defaultSeVersion, and false uses the next version number.
        int seVersion = systemService.GetTestGroupBoolValue(abTestEntries[2]) ? defaultSeVersion : defaultSeVersion + 1;
        level.ManualStart(playerSettings, systemService.Vibrator, locusDrawer, swordSpeed, seVersion,
            Resources.Load<Sword>(saveData.usingSwordName), heroBladeMaterial, enemyEquipSet.swordPrefab, enemyEquipSet.bladeMaterial, enemyEquipSet.helmetPrefab,
            hitEffectPrefab, hitEffectCapacity, lethalEffectPrefab, lethalEffectCapacity);
        locusDrawer.ClearHero();
        locusDrawer.SetEnemyLocus(level.EnemyLocusPoints);

        swordSelection = Instantiate(swordSelectionPrefab, mainUi.transform);
        swordSelection.ManualStart(camera, saveData, heroBladeMaterial, bladeMaterialHolder);

        mainUi.LevelComplete.Hide();
        mainUi.HideBlackFrame();
        mainUi.HideSwordSelectButton();
        // The displayed number is 1-based.
        mainUi.ShowLevelIndex(levelIndex + 1);
        if (systemService.GetTestGroupBoolValue(abTestEntries[1])) mainUi.ShowInstruction();
        playingTime = 0f;
        judgeTimer = 0f;
        pointerDown = false;
        state = State.Drawing;
        // immediate snaps the camera to the new level instead of easing toward it.
        UpdateCamera(0f, true);
        systemService.OnLevelStart();
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        interstitialTimer += deltaTime;
        mainUi.ManualUpdate(deltaTime);
        switch (state)
        {
            case State.Drawing:
                if (pointerDown)
                {
                    var point = ToWorldPoint(Input.mousePosition);
                    // Points are only added when the pointer has moved, so holding still adds no
                    // duplicates.
                    if ((Vector2)point != prevPointer)
                    {
                        locusDrawer.AddHeroPoint(point);
                        prevPointer = point;
                    }
                }
                // Once a hero spline exists the button stays shown until StartPlaying or LoadLevel
                // hides it.
                if (locusDrawer.HeroSpline != null) mainUi.ShowSwordSelectButton();
                swordSelection.ManualUpdate(camera, deltaTime);
                // Any difference between the UI selection and the save data is written at once,
                // after which the two match again.
                if (swordSelection.SelectedSwordName != saveData.usingSwordName || swordSelection.SelectedBladeMaterialName != saveData.usingBladeMaterialName)
                {
                    EquipHeroSword(swordSelection.SelectedSwordName, swordSelection.SelectedBladeMaterialName);
                }
                break;
            case State.Playing:
                playingTime += deltaTime;
                if (level.Winner != null)
                {
                    // The state changes before the coroutine starts, so this branch cannot start a
                    // second CoSettle on later frames.
                    state = State.Settled;
                    StartCoroutine(CoSettle(level.Winner == level.Hero));
                }
                else if (level.LocusEnded && (judgeTimer += deltaTime) >= judgeWait)
                {
                    state = State.Draw;
                    StartCoroutine(CoSettle(false));
                }
                break;
        }
        // The level keeps updating in Settled and Draw, so it still moves while CoSettle runs.
        level.ManualUpdate(deltaTime);
        UpdateCamera(deltaTime, false);
    }

    private void FixedUpdate()
    {
        level.ManualFixedUpdate(Time.fixedDeltaTime);
    }

    /// <summary>
    /// Win: level complete, the next level saved, the level's reward sword offered and an interstitial
    /// once interstitialInterval has passed. Loss or draw: the failure logged. Then the level loads.
    /// </summary>
    private IEnumerator CoSettle(bool win)
    {
        if (win)
        {
            mainUi.LevelComplete.Show();
            systemService.OnLevelEnd();
            // The next index is saved right away, before the reward and the interstitial, so
            // leaving during them still keeps the progress.
            levelIndex++;
            PlayerPrefs.SetInt(levelIndexKey, levelIndex);
            yield return new WaitForSeconds(judgeWait);
            // The reward is the defeated enemy's sword and blade material.
            var reward = enemyEquipSet;
            // The sword is only offered when it has one and the save data check on its name
            // returns false.
            if (reward.swordPrefab != null && !saveData.CheckedUnlocked(reward.swordPrefab.name))
            {
                var newSwordUi = Instantiate(newSwordUiPrefab, mainUi.transform);
                yield return newSwordUi.CoShow(camera, systemService, reward.swordPrefab, reward.bladeMaterial);
                if (newSwordUi.Gotten)
                {
                    saveData.Unlock(reward.swordPrefab.name, reward.bladeMaterial.name);
                    SaveSaveData();
                    // The reward is equipped at once only for the EquipOnGet test group.
                    if (systemService.GetTestGroupBoolValue(abTestEntries[0])) EquipHeroSword(reward.swordPrefab.name, reward.bladeMaterial.name);
                }
                Destroy(newSwordUi.gameObject);
            }
            // The timer is only reset after an interstitial is shown, so time keeps accumulating
            // across levels until then.
            if (interstitialTimer >= interstitialInterval)
            {
                yield return systemService.CoShowInterstitial();
                interstitialTimer = 0f;
            }
        }
        else
        {
            systemService.OnLevelFail();
            yield return new WaitForSeconds(judgeWait);
        }
        mainUi.ShowBlackFrame();
        yield return new WaitForSeconds(judgeWait);
        // On a loss or a draw levelIndex is unchanged, so the same level reloads.
        LoadLevel();
    }

    private void UpdateCamera(float deltaTime, bool immediate)
    {
        // Both fighters' body part positions and centers form the set the camera controller keeps
        // within its margins.
        var points = new List<Vector3>();
        level.Hero.GetBodyPartViewPositions(points, 0f);
        level.Enemy.GetBodyPartViewPositions(points, 0f);
        points.Add(level.Hero.CenterPosition);
        points.Add(level.Enemy.CenterPosition);
        // Any state other than the first three, which is Draw, uses drawViewVector.
        var viewVector = state == State.Drawing ? cameraSettings.drawingViewVector : state == State.Playing ? cameraSettings.playingViewVector : state == State.Settled ? cameraSettings.settledViewVector : cameraSettings.drawViewVector;
        cameraController.ManualUpdate(deltaTime, points, viewVector, cameraSettings.Stiffness, cameraSettings.LeftMargin, cameraSettings.RightMargin, cameraSettings.TopMargin, cameraSettings.BottomMargin, immediate);
    }

    /// <summary>
    /// The screen point on the drawing plane (z = 0) seen through the camera.
    /// </summary>
    private Vector3 ToWorldPoint(Vector2 screenPoint)
    {
        var ray = camera.ScreenPointToRay(screenPoint);
        // The plane has normal forward through the origin, so enter is the distance along the ray
        // to z = 0; the Raycast result itself is not checked.
        new Plane(Vector3.forward, Vector3.zero).Raycast(ray, out var enter);
        return ray.GetPoint(enter);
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

    /// <summary>
    /// The enemy's equipment for the current level, which is also the reward offered after a win.
    /// </summary>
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

    /// <summary>
    /// Drawing leads to Playing, which leads to Settled on a winner or Draw on a timeout; LoadLevel
    /// resets the state to Drawing.
    /// </summary>
    private enum State
    {
        Drawing = 0,
        Playing = 1,
        Settled = 2,
        Draw = 3,
    }
}
