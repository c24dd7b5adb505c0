/*
 * These tests check SystemService through a running main scene. They cover A/B groups, the
 * vibration and sound settings, ads, exception logging, the remote config log, the choice of
 * render pipeline by frame time, play time and the debug menu. Settings persist between two Start
 * calls on the same Game, because both use its data folder and PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Beltelio.HyperCasual;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// The property looks the service up each time, since Start loads a new scene.
    /// </summary>
    static SystemService Service => UnityEngine.Object.FindObjectOfType<SystemService>();

    [Fact]
    public void AbGroupsAreAssignedOnceAndKeptAcrossRuns()
    {
        using var game = new Game().Start("main");
        var first = game.Run("frames 1");
        var groups = Enumerable.Range(1, 3).Select(i => Service.GetTestGroupRawValue(i)).ToList();
        Assert.All(groups, g => Assert.Contains(g, new[] { "A", "B" }));
        // All three groups are assigned on the first run, and each is logged once with set_ab.
        Assert.Equal(3, first.Split("set_ab").Length - 1);
        // A second Start assigns nothing and keeps the same groups.
        var second = game.Start("main").Run("frames 1");
        Assert.DoesNotContain("set_ab", second);
        Assert.Equal(groups, Enumerable.Range(1, 3).Select(i => Service.GetTestGroupRawValue(i)));
    }

    [Fact]
    public void TheVibrationSettingIsKeptAndSilencesTheVibrator()
    {
        using var game = new Game().Start("main");
        game.Run("frames 1", "tap VibrationButton");
        Assert.Contains("VibrationIcon: [VibrationOff]", game.Start("main").Run("frames 1", "show"));
        Assert.False(Service.VibrationEnabled);
        // With vibration off, the winning script prints nothing from the vibrator.
        Assert.DoesNotContain("[Vibrator]", game.Run(GameLoopTests.DrawThroughEnemy));
    }

    [Fact]
    public void SoundsPlayByNameWhileSoundIsOn()
    {
        using var game = new Game().Start("main");
        Assert.Contains("[Audio] Title", game.Run("frames 1"));
        Service.SoundManager.SetEnableSound(false);
        Service.SoundManager.Play("Title");
        // The only "[Audio]" line is the title played at start, because sound was disabled before
        // the second Play.
        Assert.Equal(1, game.Output.Split("[Audio]").Length - 1);
    }

    [Fact]
    public void InterstitialAndRewardedAdsAreShownCountedAndLogged()
    {
        using var game = new Game().Start("main");
        game.Run("frames 1");
        Service.StartCoroutine(Service.CoShowInterstitial());
        Service.StartCoroutine(Service.CoShowInterstitial());
        game.Run("frames 2");
        // The two interstitials give an impression count of 2 for type 0.
        Assert.Contains("[Analytics] ad_impression type=0, count=2", game.Output);
        Service.StartCoroutine(Service.CoShowRewarded());
        game.Run("frames 2");
        var output = game.Output;
        Assert.Contains("[MAX] REWARDED ad rewarded shown", output);
        Assert.Contains("[Analytics] ad_impression type=1, count=1", output);
        Assert.True(Service.LastRewardedReceived);
    }

    [Fact]
    public void ExceptionsAreLogged()
    {
        using var game = new Game().Start("main");
        game.Run("frames 1");
        Level level = UnityEngine.Object.FindObjectOfType<Level>();
        // With "players" cleared, the next frame throws, and the exception reaches the analytics
        // log.
        Scenes.Set(level, "players", null);
        Assert.Contains("[Analytics] exception logString=Object reference not set", game.Run("frames 1"));
    }

    [Fact]
    public void RemoteConfigValuesAreWrittenToLogTxtWhenItExists()
    {
        using var game = new Game();
        Directory.CreateDirectory(game.DataPath);
        var log = Path.Combine(game.DataPath, "log.txt");
        // The empty file must already exist. The loop then polls for up to 100 × 20 ms while the
        // values are written.
        File.WriteAllText(log, "");
        game.Start("main").Run("frames 1");
        for (int i = 0; i < 100 && File.ReadAllText(log) == ""; i++) Thread.Sleep(20);
        Assert.Equal(new[] { "sLoop: 1", "message: hello" }, File.ReadAllLines(log));
    }

    [Theory]
    [InlineData(0.02f, 0.75f)]
    [InlineData(0.05f, 0.5f)]
    public void ARenderPipelineAssetIsChosenFromTheFrameTime(float frameLength, float renderScale)
    {
        using var game = new Game();
        Application.targetFrameRate = 60;
        game.Start("main").Run("frames 2");
        // After the first two frames, frame time is set to 0.02 or 0.05. These select render
        // scales of 0.75 and 0.5.
        Time.frameLength = frameLength;
        try
        {
            game.Run("frames 2");
            Assert.Equal(renderScale, ((UniversalRenderPipelineAsset)QualitySettings.renderPipeline).renderScale);
            Assert.Equal(60, Application.targetFrameRate);
        }
        finally
        {
            // Time is static and shared by the tests that follow, so the default 0.02 is restored.
            Time.frameLength = 0.02f;
        }
    }

    [Fact]
    public void PlayTimeLeavesOutTheTimeSpentPaused()
    {
        using var game = new Game().Start("main");
        game.Run("frames 1", "pause");
        Thread.Sleep(400);
        game.Run("resume");
        // The 400 ms spent paused are left out, so the total stays within 0.3 s.
        Assert.InRange(Service.TotalPlayTime, 0.0, 0.3);
    }

    [Fact]
    public void TypingThePasswordOpensTheDebugMenuAndItsControlsWork()
    {
        using var game = new Game().Start("main");
        // Typing "debug" opens the menu.
        var screen = game.Run("frames 3", "type debug", "show");
        Assert.Contains("VersionsText: App 1.0", screen);
        Assert.Contains("ResolutionText: 720x1280", screen);
        // The pattern accepts A or B for each of the three groups.
        Assert.Matches("TestGroupText: 1:[AB] 2:[AB] 3:[AB]", screen);
        Assert.Contains("FpsText: FPS", game.Run("tap FpsToggle", "frames 2", "show"));
        // A second tap on the FPS toggle removes the text again.
        Assert.DoesNotContain("FpsText", game.Run("tap FpsToggle", "frames 2", "show"));
        Assert.Contains("[MAX] mediation debugger shown", game.Run("tap MediationDebuggerButton"));
        game.Run("tap KillEnemyButton");
        // The kill button drops the enemy's MainHp to 0.
        Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<Level>().Enemy.MainHp);
        Assert.DoesNotContain("VersionsText", game.Run("tap CloseButton", "show"));
    }
}
