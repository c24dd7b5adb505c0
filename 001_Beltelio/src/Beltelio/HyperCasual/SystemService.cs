/*
 * Keeps one per-player record (play time, settings, ad counters, A/B groups, render DPI) as JSON
 * in PlayerPrefs, and puts the ad service, Firebase analytics, vibration and URP quality switching
 * behind one component. ManualStart must be called first. It starts CoStart, whose code up to its
 * first yield runs at once, so saveData is loaded or created before InitializeAbTests pads and
 * fills the A/B list. The level calls share levelStartTime and levelStartFrame to report play time
 * and average FPS, and OnApplicationPause shifts levelStartTime so paused time is not counted.
 * Most state changes end with Save, which rewrites the whole record under one key.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Firebase.Analytics;
using Firebase.RemoteConfig;

namespace Beltelio.HyperCasual 
{
    public class SystemService : MonoBehaviour, IVibrator
    {

        /// <summary>
        /// Inspector settings for resolution switching. UpdateResolution indexes urpAssets and
        /// picks a higher index for a lower DPI. defaultUrpDpi seeds both the per-frame DPI and a
        /// new save record.
        /// </summary>
        [System.Serializable]
        private class ResolutionSettings
        {
            public UniversalRenderPipelineAsset[] urpAssets;
            public float defaultUrpDpi = 100;
            public int minVmin = 720;
        }

        /// <summary>
        /// テストグループ情報
        /// </summary>
        public class AbTestEntry
        {
            public int index;
            public string prefix;
            public string[] values;

            /// <summary>
            /// Two-valued entry whose values match GetTestGroupBoolValue, where a stored "A" reads
            /// as true and "B" as false.
            /// </summary>
            public static AbTestEntry CreateBool(int index, string prefix)
            {
                return new AbTestEntry
                {
                    index = index,
                    prefix = prefix,
                    values = new string[] { "A", "B" },
                };
            }
        }

        /// <summary>
        /// セーブデータ
        /// </summary>
        [System.Serializable]
        private class SaveData
        {
            /// <summary>
            /// プレイ時間（秒）
            /// </summary>
            public double totalPlayTime;

            /// <summary>
            /// バイブレーションの有効／無効
            /// </summary>
            public bool vibrationEnabled;

            /// <summary>
            /// サウンドの有効／無効
            /// </summary>
            public bool soundEnabled;

            /// <summary>
            /// A/B テスト割り当て済みフラグ
            /// </summary>
            public bool testGroupAssigned;

            /// <summary>
            /// レビュー促進ダイアログ表示済みフラグ
            /// </summary>
            public bool reviewRequested;

            /// <summary>
            /// A/B テスト情報
            /// </summary>
            public List<string> testGroupValues;

            /// <summary>
            /// URPのレンダースケール計算のためのDPI値
            /// </summary>
            public float urpDpi;

            /// <summary>
            /// MSAA品質設定
            /// </summary>
            public int msaa;

            /// <summary>
            /// インタースティシャルの表示回数
            /// </summary>
            public int interstitialCount;

            /// <summary>
            /// リワード広告の表示回数
            /// </summary>
            public int rewardedCount;

            /// <summary>
            /// バナー表示の有効回数（非表示から表示へ）
            /// </summary>
            public int bannerCount;

            /// <summary>
            /// 初回起動時刻
            /// </summary>
            public string firstOpenTime;
            
            /// <summary>
            /// セーブデータ内容の検証
            /// </summary>
            /// <param name="urpDpi"></param>
            public void Verify(float urpDpi)
            {
                // A loaded record may lack the list; an empty one lets InitializeAbTests pad it
                // without a null check.
                if (testGroupValues == null)
                {
                    testGroupValues = new List<string>();
                }
                // A zero or negative DPI means the field was never set, so the inspector default
                // is taken.
                if (this.urpDpi <= 0)
                {
                    this.urpDpi = urpDpi;
                }
            }
        }

        [SerializeField]
        private int reviewRequestTimeInSeconds;

        [SerializeField]
        private ResolutionSettings resolutionSettings;

        [SerializeField]
        private HiddenCommand hiddenCommand;

        [SerializeField]
        private SoundManager soundManager;

        [SerializeField]
        private Transform canvasTransform;

        [SerializeField]
        private DebugMenuBase debugMenuPrefab;

        [SerializeField]
        private AdService adService;

        /// <summary>
        /// Null until CoStart runs, so every member that reads it needs ManualStart to have been
        /// called.
        /// </summary>
        private SaveData saveData;

        private FirebaseWrapper firebase = new FirebaseWrapper();

        private FileWriter fileWriter;

        private DebugMenuBase debugMenu;

        [SerializeField]
        private FpsView fpsView;

        /// <summary>
        /// Render scale last applied by TryChangeResolution; a new scale within 0.02 of it leaves
        /// the stored value, the frame rate and the log untouched.
        /// </summary>
        private float renderScale;

        private System.DateTime levelStartTime;

        /// <summary>
        /// Recorded on pause together with inSuspend, and used on resume to push levelStartTime
        /// forward.
        /// </summary>
        private System.DateTime suspendStartTime;

        private int levelStartFrame;

        private bool inSuspend = false;

        private int physicalWidth;

        private int physicalHeight;

        private float physicalDpi;        

        /// <summary>
        /// Key under which Save stores the whole record as JSON; when it is absent, ManualStart
        /// treats the run as a first launch.
        /// </summary>
        private const string playerPrefsSaveDataKey = "Beltelio.HyperCasual.SystemService.SaveData";

        /// <summary>
        /// アド表示中かどうか
        /// </summary>
        public bool AdPlaying
        {
            // The type pattern gives false when adService is null, so these ad properties read
            // false without an ad service; the other ad getters and calls below use the same
            // check.
            get { return adService is AdService ad ? ad.AdPlaying : false; }
        }

        /// <summary>
        /// 最後に表示したのがインタースティシャルかどうか
        /// </summary>
        public bool LastAdShown
        {
            get { return adService is AdService ad ? ad.LastAdShown : false; }
        }

        /// <summary>
        /// 最後に表示したリワード広告が完了したかどうか
        /// </summary>
        public bool LastRewardedReceived
        {
            get { return adService is AdService ad ? ad.LastRewardedReceived : false; }
        }

        /// <summary>
        /// インタースティシャルの表示準備ができてるかどうか
        /// </summary>
        public bool InterstitialReady
        {
            get { return adService is AdService ad ? ad.InterstitialReady : false; }
        }
        
        /// <summary>
        /// リワード広告の表示準備ができてるかどうか
        /// </summary>
        public bool RewardedReady
        {
            get { return adService is AdService ad ? ad.RewardedReady : false; }
        }

        /// <summary>
        /// サウンドマネージャ
        /// </summary>
        public SoundManager SoundManager
        {
            get { return soundManager; }
        }
        /// <summary>
        /// 画面の横サイズ（Pixel）
        /// </summary>        
        public int ScreenWidth
        {
            get { return Screen.width; }
        }
        /// <summary>
        /// 画面の縦サイズ（Pixel）
        /// </summary>        
        public int ScreenHeight
        {
            get { return Screen.height; }
        }
        /// <summary>
        /// 画面のDPI
        /// </summary>        
        public float ScreenDpi
        {
            get { return Screen.dpi; }
        }
        /// <summary>
        /// バイブレーションインターフェース
        /// </summary>        
        public IVibrator Vibrator
        {
            get { return this; }
        }
        /// <summary>
        /// Firebaseインターフェース
        /// </summary>
        public FirebaseWrapper Firebase
        {
            get { return firebase; }
        }
        /// <summary>
        /// 総プレイ時間を取得します。
        /// </summary>        
        public double TotalPlayTime
        {
            get 
            { 
                // Saved total plus the seconds since levelStartTime, clamped at zero if the clock
                // reads earlier. For example, 120 s saved and a level started 30 s ago gives 150.
                // Relies on OnLevelStart having set levelStartTime.
                double add = System.DateTime.Now.Subtract(levelStartTime).TotalSeconds;
                if (add < 0)
                {
                    add = 0.0f;
                }
                return saveData.totalPlayTime + add;
            }
        }

        /// <summary>
        /// 手動で開始処理を実装する場合に呼び出します。
        /// </summary>
        public void ManualStart(IEnumerable<SystemService.AbTestEntry> abTestEntries, System.Action onTestGroupAssign)
        {
            // firstAccess is computed before CoStart reads the key. CoStart runs synchronously
            // until its first yield, so saveData exists when the next line runs.
            StartCoroutine(CoStart(!PlayerPrefs.HasKey(playerPrefsSaveDataKey)));

            // Runs after the load, so stored group values are kept and only empty slots get new
            // random ones.
            InitializeAbTests(abTestEntries);

            // Invoked once groups are assigned, so the callback can already read the GetTestGroup
            // values.
            onTestGroupAssign?.Invoke();

            // Every Unity log message now reaches OnLogReceived, which forwards only exceptions.
            Application.logMessageReceived += OnLogReceived;

            if (hiddenCommand != null)
            {
                // A match of the hidden command opens the debug menu.
                hiddenCommand.onMatch = ShowDebugMenu;
            }
        }

        /// <summary>
        /// キャラクターに意図したプレイ操作を行われてゲームを開始します。
        /// </summary>
        public void OnLevelStart(bool sendFirebaseEvent = true)
        {
            // Marks the start for TotalPlayTime and avg_fps. With sendFirebaseEvent false, as
            // CoStart calls it, only these two values are set and nothing is saved.
            levelStartTime = System.DateTime.Now;
            levelStartFrame = Time.frameCount;

            if (!sendFirebaseEvent)
            {
                return;
            }

            FirebaseAnalytics.LogEvent(
                FirebaseAnalytics.EventLevelStart,
                new[] {
                    new Parameter(FirebaseAnalytics.ParameterCharacter, "Player"),
                    new Parameter("timestamp", System.DateTime.Now.ToString()),
                    new Parameter("total_play_time", TotalPlayTime),
                    new Parameter("frame_count", 0),
                    new Parameter("avg_fps", 0.0f),
                }
            );
            Save();
        }

        /// <summary>
        /// レベルを完了した時に呼び出します。
        /// </summary>
        
        public void OnLevelEnd(bool sendFirebaseEvent = true)
        {
            // The elapsed time is folded into the saved total before the event, so total_play_time
            // includes this level. avg_fps is frames over seconds since the start; for example,
            // 1800 frames in 30 s gives 60.
            int frameDelta = Time.frameCount - levelStartFrame;
            saveData.totalPlayTime = TotalPlayTime;

            // Returning here leaves the updated total in memory only, until the next Save writes
            // it.
            if (!sendFirebaseEvent)
            {
                return;
            }

            FirebaseAnalytics.LogEvent(
                FirebaseAnalytics.EventLevelEnd,
                new[] {
                    new Parameter(FirebaseAnalytics.ParameterCharacter, "Player"),
                    new Parameter(FirebaseAnalytics.ParameterLevel, 0),
                    new Parameter(FirebaseAnalytics.ParameterSuccess, 1),
                    new Parameter("timestamp", System.DateTime.Now.ToString()),
                    new Parameter("total_play_time", saveData.totalPlayTime),
                    new Parameter("frame_count", frameDelta),
                    new Parameter("avg_fps" , frameDelta / (float)(System.DateTime.Now.Subtract(levelStartTime).TotalSeconds) )
                }
            );


            Save();
        }

        /// <summary>
        /// 何かに失敗した時に呼び出します。
        /// </summary>        
        public void OnLevelFail(bool sendFirebaseEvent = true)
        {

            // Unlike OnLevelEnd, the elapsed time is not added to the saved total; total_play_time
            // is reported through TotalPlayTime instead. With sendFirebaseEvent false nothing
            // happens at all.
            if (!sendFirebaseEvent)
            {
                return;
            }

            int frameDelta = Time.frameCount - levelStartFrame;
            FirebaseAnalytics.LogEvent(
                FirebaseAnalytics.EventLevelEnd,
                new[] {
                    new Parameter(FirebaseAnalytics.ParameterCharacter, "Player"),
                    new Parameter(FirebaseAnalytics.ParameterLevel, 0),
                    new Parameter(FirebaseAnalytics.ParameterSuccess, 0),
                    new Parameter("timestamp", System.DateTime.Now.ToString()),
                    new Parameter("total_play_time", TotalPlayTime),
                    new Parameter("frame_count", frameDelta),
                    new Parameter("avg_fps" , frameDelta / (float)(System.DateTime.Now.Subtract(levelStartTime).TotalSeconds))
                }
            );

            Save();
        }

        public void ShowMediationDebugger()
        {
            if (adService is AdService ad)
            {
                ad.ShowMediationDebugger();
            }
        }

        public void HideBanner()
        {
            if (adService is AdService ad)
            {
                ad.HideBanner();
            }
        }


    /// <summary>
    /// インタースティシャル広告を表示する。表示が終わるまでyieldします。
    /// </summary>
    public IEnumerator CoShowInterstitial()
        {
            // Waits for the close callback from ShowInterstitial, checking once per frame.
            var ad = adService;

            // With no ad ready, it still yields one frame and counts an impression through
            // OnInterstitialAdEnd.
            if (!ad.InterstitialReady)
            {
                Debug.Log("[AD]Interstitial Ad is not ready.");
                yield return null;
                OnInterstitialAdEnd();
                yield break;
            }
            bool closed = false;
            // The callback only sets a flag, which the loop below checks.
            ad.ShowInterstitial(() => { closed = true; });
            while (!closed) 
            {
                yield return null;
            }

            OnInterstitialAdEnd();
        }

        public IEnumerator CoShowRewarded()
        {
            // The not-ready path ends without yielding, yet still counts an impression.
            if (!adService.RewardedReady)
            {
                Debug.Log("[AD]Rewarded Ad is not ready.");
                OnRewardedAdEnd();
                yield break;
            }

            adService.ShowRewarded();

            // Completion is detected by polling AdPlaying, not through a callback, so this ends on
            // the first frame the ad service reports no ad playing.
            while (AdPlaying) 
            {
                yield return null;
            }

            OnRewardedAdEnd();
        }

        public void LoadRewarded()
        {
            if (adService is AdService ad)
            {
                ad.LoadRewarded();
            }
        }

        /// <summary>
        /// FPSの表示ON/OFF
        /// </summary>        
        public void SetEnableFpsView(bool enabled)
        {
            if (fpsView != null) 
            {
                if (enabled) fpsView.Show(this); else fpsView.Hide();
            }            
        }
        /// <summary>
        /// バイブレーターがあるかどうか
        /// </summary>        
        public bool HasVibrator
        {
            get { return PlatformUtls.IsVibratorSupported();}
        }
        /// <summary>
        /// バイブレーツが有効かどうか
        /// </summary>
        public bool VibrationEnabled
        {
            get
            {                
                // True only when the saved setting is on and the platform reports a vibrator.
                return saveData.vibrationEnabled && HasVibrator;
            }
        }
        /// <summary>
        /// バイブレータの有効無効を設定します
        /// </summary>        
        public void SetEnableVibration(bool enabled)
        {            
            // Stores and saves the setting; the hardware check applies only when VibrationEnabled
            // is read.
            saveData.vibrationEnabled = enabled;
            Save();
        }
        /// <summary>
        /// 短いバイブレーションを起こします。
        /// </summary>        
        public void VibrateWeak()
        {
            if (VibrationEnabled)
            {
                // The weak and strong patterns differ only in the second duration value, 20 versus
                // 80, both passed to PlatformUtls with the same 255 value.
                PlatformUtls.VibratePattern(new long[] { 0, 20 }, new int[] { 255 });
            }
        }
        /// <summary>
        /// 長いバイブレーションを起こします。
        /// </summary>        
        public void VibrateStrong()
        {
            if (VibrationEnabled) 
            {
                PlatformUtls.VibratePattern(new long[] { 0, 80 }, new int[] { 255 });
            }
        }
        /// <summary>
        /// インデックスで取得
        /// </summary>        
        public string GetTestGroupRawValue(int index)
        {
            // Null for an index outside the list or for a slot that no entry filled.
            return (0 <= index && index < saveData.testGroupValues.Count) ? saveData.testGroupValues[index] : null;
        }
        /// <summary>
        /// A/Bテスト値の文字列取得
        /// インデックスで指定
        /// </summary>
        public string GetTestGroupStringValue(int index, string prefix, string defaultValue = null)
        {
            var v = GetTestGroupRawValue(index);
            // The prefix is joined in front of the stored value, so prefix "btn_" and value "B"
            // give "btn_B". A null value falls back to defaultValue.
            return v != null ? $"{prefix}{v}" : defaultValue;
        }
        /// <summary>
        /// A/Bテストの文字列取得
        /// </summary>        
        public string GetTestGroupStringValue(AbTestEntry entry, string defaultValue = null)
        {
            return GetTestGroupStringValue(entry.index, entry.prefix, defaultValue);
        }
        /// <summary>
        /// A/Bテスト値のbool値、インデックスで指定
        /// </summary>        
        public bool GetTestGroupBoolValue(int index, string prefix, bool defaultValue = false)
        {
            var v = GetTestGroupRawValue(index);
            // Only "A" reads as true and any other stored value reads as false; defaultValue is
            // used only when no value exists.
            return v != null ? v == "A" : defaultValue;
        }
        /// <summary>
        /// A/Bテストのbool値
        /// </summary>        
        public bool GetTestGroupBoolValue(AbTestEntry entry, bool defaultValue = false)
        {
            return GetTestGroupBoolValue(entry.index, entry.prefix, defaultValue);
        }
        /// <summary>
        /// A/Bテストのint値、インデックスで指定
        /// </summary>
        public int GetTestGroupIntValue(int index, string prefix, int defaultValue = 0)
        {
            var v = GetTestGroupRawValue(index);
            int intValue;
            // Falls back to defaultValue when the value is missing or not an integer; for example,
            // "A" gives defaultValue.
            return v != null && int.TryParse(v, out intValue) ? intValue : defaultValue;
        }
        /// <summary>
        /// A/Bテストのint値
        /// </summary>
        public int GetTestGroupIntValue(AbTestEntry entry, int defaultValue = 0)
        {
            return GetTestGroupIntValue(entry.index, entry.prefix, defaultValue);
        }
        /// <summary>
        /// A/Bテストのfloat値、インデックスで指定
        /// </summary>
        public float GetTestGroupFloatValue(int index, string prefix, float defaultValue = 0)
        {
            var v = GetTestGroupRawValue(index);
            float floatValue;
            // Parsed with float.TryParse under the current culture; a missing or unparsable value
            // gives defaultValue.
            return v != null && float.TryParse(v, out floatValue) ? floatValue : defaultValue;
        }
        /// <summary>
        /// A/Bテストのfloat値
        /// </summary>
        public float GetTestGroupFloatValue(AbTestEntry entry, float defaultValue = 0)
        {
            return GetTestGroupFloatValue(entry.index, entry.prefix, defaultValue);
        }

        public void OnInterstitialAdEnd()
        {
            // Counts every call, including the not-ready path of CoShowInterstitial. The running
            // count is sent with the impression event and then saved.
            saveData.interstitialCount += 1;

            FirebaseAnalytics.LogEvent(
                FirebaseAnalytics.EventAdImpression,
                new[] {
                    new Parameter("type", (int)AdType.Interstitial),
                    new Parameter("count", saveData.interstitialCount),
                }
            );

            Save();
        }

        public void OnRewardedAdEnd()
        {
            // Same steps as for interstitials, with AdType.Rewarded sent as the type.
            saveData.rewardedCount += 1;

            FirebaseAnalytics.LogEvent(
                FirebaseAnalytics.EventAdImpression,
                new[] {
                    new Parameter("type", (int)AdType.Rewarded),
                    new Parameter("count", saveData.rewardedCount),
                }
            );

            Save();
        }

        private void Update()
        {
            // Resolution switching runs only when an FPS view is assigned, and uses the last
            // frame's unscaled delta time as the frame time.
            if (fpsView != null)
            {
                double frameTime = Time.unscaledDeltaTime;
                TryChangeResolution(frameTime);
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // The pause start is recorded; inSuspend makes sure a resume without a matching
                // pause changes nothing.
                suspendStartTime = System.DateTime.Now;
                inSuspend = true;
            }
            else 
            {
                if (inSuspend)
                {
                    // Moving the start later by the pause length keeps paused time out of
                    // TotalPlayTime and avg_fps; for example, a 10 s pause moves levelStartTime 10
                    // s forward.
                    levelStartTime += System.DateTime.Now.Subtract(suspendStartTime);
                    inSuspend = false;
                }
            }
        }

        private void TryChangeResolution(double avgFrameTime)
        {
            // refreshRate starts as the asset count and becomes 70 above 45 FPS. Trace with 4
            // assets and defaultUrpDpi 100: at 30 FPS the DPI halves to 50 and refreshRate stays
            // 4. At 60 FPS the DPI becomes (85 - 40) * 0.58 = 26.1, since the last factor divides
            // the FPS by itself and so is about 1. That is at most 40, so refreshRate drops to 0.
            int refreshRate = resolutionSettings.urpAssets.Length;
            float dpi = resolutionSettings.defaultUrpDpi;

            if (resolutionSettings.urpAssets.Length <= 1)
            {
                return;
            }
            float nowRefreshRate = 1 / (float)avgFrameTime;

            if (nowRefreshRate <= 45)
            {
                dpi = dpi - (dpi * 0.5f);
            }
            else
            {
                refreshRate = 70;
            }

            if (refreshRate != resolutionSettings.urpAssets.Length) {
                dpi = resolutionSettings.defaultUrpDpi - 15;
                dpi = (float)((dpi - 40) * 0.58f * (nowRefreshRate / (1 / (double)avgFrameTime)));
            }

            // Any touch that began this frame restores the default DPI, which on the fast path
            // keeps refreshRate at 70.
            for (var i = 0; i < Input.touchCount; ++i)
            {
                var touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    dpi = resolutionSettings.defaultUrpDpi;
                    break;
                }
            }    

            if (dpi <= 40) 
            {
                refreshRate -= 70;
            }

            // UpdateResolution switches the pipeline asset before the threshold check below, so
            // that check only gates the stored scale, the frame rate and the log.
            float newScale = UpdateResolution(dpi, 0);

            if (Mathf.Abs(renderScale - newScale) < 0.02f)
            {
                return;
            }

            renderScale = newScale;

            // The frame rate is set only when refreshRate is neither the asset count nor zero or
            // below. In practice that means 70 on the fast path when the DPI stayed above 40.
            if (refreshRate != resolutionSettings.urpAssets.Length && refreshRate > 0)
            {
                Application.targetFrameRate = refreshRate;
            }

            Debug.Log($"[SystemService.UpdateResolution] updated DPI:{dpi} RenderScale:{renderScale}");
        }

        private float UpdateResolution(float dpi, int msaa)
        {
            const float baseDpi = 326f;
            // A higher DPI picks a lower index, clamped to the array. With 4 assets and DPI 26.1,
            // 30 * 26.1 / 326 rounds to 2, giving index 2; DPI 100 gives 4 - 9, clamped to 0.
            var newResolutionLevel = Mathf.Clamp(resolutionSettings.urpAssets.Length - Mathf.RoundToInt(30 * (dpi / baseDpi)), 0, resolutionSettings.urpAssets.Length - 1);
            var urpAsset = resolutionSettings.urpAssets[newResolutionLevel];            
            float renderScale = urpAsset.renderScale;            
            // The asset and quality level change only when a different asset is chosen. The
            // quality level is one past the asset index, and false skips applying expensive
            // changes.
            if (QualitySettings.renderPipeline != urpAsset)
            {
                QualitySettings.renderPipeline = urpAsset;
                QualitySettings.SetQualityLevel(newResolutionLevel + 1, false);
            }
            // Returns the chosen asset's render scale even when nothing was switched.
            return renderScale;
        }

        private IEnumerator CoStart(bool firstAccess)
        {
            // GetString returns an empty string for a missing key, so a first launch takes the
            // default record below.
            string saveDataText = PlayerPrefs.GetString(playerPrefsSaveDataKey);

            if (!string.IsNullOrWhiteSpace(saveDataText))
            {
                saveData = JsonUtility.FromJson<SaveData>(saveDataText);
                saveData.Verify(resolutionSettings.defaultUrpDpi);
            }

            // Reached when nothing was loaded; the defaults turn vibration and sound on.
            if (saveData == null)
            {
                saveData = new SaveData
                {
                    vibrationEnabled = true,
                    soundEnabled = true,
                    testGroupAssigned = false,
                    reviewRequested = false,
                    testGroupValues = new List<string>(),
                    urpDpi = resolutionSettings.defaultUrpDpi,
                };
            }            
            
            if (string.IsNullOrEmpty(saveData.firstOpenTime))
            {
                // Set once and kept on later launches, stored as UTC time text in the current
                // culture's format.
                saveData.firstOpenTime = System.DateTime.UtcNow.ToString();
            }

            soundManager.SetEnableSound(saveData.soundEnabled);

            // Goes through SetEnableVibration, which also writes the record, so a new record is
            // saved here.
            SetEnableVibration(saveData.vibrationEnabled);

            // Picks the starting pipeline asset from the saved DPI and sets the baseline
            // renderScale that TryChangeResolution compares against.
            renderScale = UpdateResolution(saveData.urpDpi, saveData.msaa);

            // True when the system language name starts with "Chinese" or a stored PlayerPrefs
            // string contains "CN"; the result is passed to the Firebase wrapper.
            bool isInChina = Application.systemLanguage.ToString().StartsWith("Chinese") || PlayerPrefs.GetString("UdpAppS2SegToken").Contains("CN");

            InitializeFirebase(isInChina);

            // The remote config dump is written only if log.txt already exists in
            // persistentDataPath, so creating that file turns the dump on.
            if (File.Exists(Path.Combine(Application.persistentDataPath, "log.txt"))){
                fileWriter = new FileWriter();
                WriteRemoteConfigLog(Path.Combine(Application.persistentDataPath, "log.txt"));
            }

            adService.Initialize();

            // First possible yield; everything above runs inside the ManualStart call.
            while (!adService.Initialized)
            {
                yield return null;
            }

            // Starts the play-time clock without sending an event.
            OnLevelStart(false);

            RemoteConfig.GetInstance().DeactivateKey("plsNoLoop");
            var loopTest = RemoteConfig.GetInstance();

            // Waits for the first remote config fetch. When the "sLoop" value reads "1", it also
            // waits until CountForLoop exceeds 5. The condition is read again every frame.
            while (loopTest.GetData("sLoop", firstAccess).ToString() == "1" ? !(RemoteConfigSettings.FirstFetchDone) || (loopTest.CountForLoop <= 5) : !(RemoteConfigSettings.FirstFetchDone)) 
            {
                yield return null;
            }

            // The title sound plays only after these waits.
            if (soundManager.EnableBackgroundMusic)
            {
                soundManager.Play(CommonSE.Title);
            }            
        }

        private void InitializeFirebase(bool isInChina)
        {
            firebase.Initialize(isInChina);
       }

        private void InitializeAbTests(IEnumerable<AbTestEntry> entries)
        {
            // Holds the highest entry index, not the number of entries; with no entries it is 0.
            int numAbTestEntries = entries != null && entries.Any() ? entries.Max(_ => _.index) : 0;

            // Pads with nulls so every index up to the highest exists, keeping stored values. For
            // example, entries at 0 and 2 give three slots, and slot 1 stays null.
            while (saveData.testGroupValues.Count <= numAbTestEntries)
            {
                saveData.testGroupValues.Add(null);
            }

            for (int i = 0; i <= numAbTestEntries; ++i)
            {
                // Only the first entry with a given index is used.
                AbTestEntry entry = entries?.Where(_ => _.index == i).FirstOrDefault();

                if (entry != null)
                {
                    InitializeAbTest(entry);
                }
            }

            saveData.testGroupAssigned = true;

            Save();
        }

        private void InitializeAbTest(AbTestEntry entry)
        {
            // A stored value wins, so a player keeps the same group across launches.
            var value = saveData.testGroupValues[entry.index];

            if (value == null)
            {
                // Random.Range with ints excludes the upper bound, so any value in entry.values
                // can be chosen.
                value = entry.values[Random.Range(0, entry.values.Length)];

                saveData.testGroupValues[entry.index] = value;

                // The set_ab event is sent only when a group is first assigned.
                firebase.LogEvent("set_ab", new Dictionary<string, object>()
                {
                    { "index", entry.index },
                    { "value", value },
                });

                Debug.Log($"[SystemService.InitializeAbTest] A/B test index {entry.index}: {value}");
            }

            // The user property, keyed by the index as text, is set on every launch, whether the
            // value is new or stored.
            firebase.SetUserProperty(entry.index.ToString(), value);
        }

        private void Save()
        {
            // Writes the whole record, so every field is saved as it stands in memory at this
            // point.
            string json = JsonUtility.ToJson(saveData);
            PlayerPrefs.SetString(playerPrefsSaveDataKey, json);
        }

        private void ShowDebugMenu()
        {
            if (debugMenu == null)
            {                
                // Created once under the canvas and reused on later matches.
                debugMenu = Instantiate(debugMenuPrefab, canvasTransform);
                debugMenu.ManualStart(this);
            }
            debugMenu.Show();
        }

        /// <summary>
        /// 例外ログをFirebaseに送信
        /// </summary>
        private void OnLogReceived(string logString, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                OnException(logString, stackTrace);
            }
        }

        /// <summary>
        /// 例外が発生した時に呼ばれます。
        /// </summary>
        private void OnException(string logString, string stackTrace)
        {
            FirebaseAnalytics.LogEvent(
                "exception",
                new[] {
                    new Parameter("logString", logString),
                    new Parameter("stackTrace", stackTrace)
                }
            );
        }

        static bool HasChineseChar(string str)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(str, @"[\u4e00-\u9fa5]");

        }

        void WriteRemoteConfigLog(string path) 
        {
            var lines = new List<string>();
            foreach (var val in RemoteConfig.GetInstance().GetRemoteInfo()) 
            {
                // Skips values Firebase reports as StaticValue and writes the rest as "key: value"
                // lines, decoding the raw bytes as UTF-8; write errors are logged.
                if(!(val.Value.Source == ValueSource.StaticValue)) 
                {
                    lines.Add($"{val.Key}: {System.Text.Encoding.UTF8.GetString(val.Value.RawBytes)}");
                }
            }
            fileWriter.SaveAsync(path, string.Join("\n", lines), e => { if (e != null) Debug.LogException(e); });
        }
    }
}
