/*
 * These tests drive the main scene's loop of starting a level, winning or losing, showing ads and
 * changing the environment. They check analytics lines, the screen text printed by "show", and the
 * level index kept in PlayerPrefs. The two scripts declared here are shared with the fight,
 * selection and service tests.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Beltelio.HyperCasual;
using UnityEngine;
using Xunit;

public class GameLoopTests
{
    /// <summary>From the hero's hand through the enemy's head, then the start button.</summary>
    public static readonly string[] DrawThroughEnemy = { "frames 3", "down 200 600", "frames 1", "move 300 620", "frames 1", "move 400 640", "frames 1",
        "move 500 660", "frames 1", "move 580 670", "frames 1", "up", "frames 1", "tap SwordSelectButton", "frames 60" };
    /// <summary>A short path down beside the hero, clear of the enemy, then the start button.</summary>
    public static readonly string[] DrawClear = { "frames 3", "down 150 400", "frames 1", "move 150 300", "frames 1", "up", "frames 1", "tap SwordSelectButton", "frames 150" };

    [Fact]
    public void StartShowsLevelOneAndTheInstructionByGroupAndLogsLevelStart()
    {
        using var game = new Game().Start("main");
        var screen = game.Run("frames 3", "show");
        Assert.Contains("Digit1: [1]", screen);
        Assert.Contains("[Analytics] level_start", screen);
        // The instruction shows only when test 2 puts this player in group A.
        bool groupA = Object.FindObjectOfType<SystemService>().GetTestGroupBoolValue(2, "Instruction");
        Assert.Equal(groupA, screen.Contains("InstructionRoot"));
    }

    [Fact]
    public void AWinShowsLevelCompleteSavesTheNextLevelAndASecondRunStartsThere()
    {
        using var game = new Game().Start("main");
        var output = game.Run(DrawThroughEnemy);
        Assert.Contains("level_end character=Player, level=0, success=1", output);
        // The play time is parsed with the invariant culture, which matches a decimal point in the
        // log.
        var reported = double.Parse(Regex.Match(output, @"level_end .*total_play_time=([^,]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        // The reported time must match the saved totalPlayTime to 3 decimals.
        Assert.Equal(Scenes.Get<double>(Scenes.Get<object>(Object.FindObjectOfType<SystemService>(), "saveData"), "totalPlayTime"), reported, 3);
        Assert.Contains("LevelCompleteImage", game.Run("show"));
        Assert.Equal(1, PlayerPrefs.GetInt("levelIndex"));
        game.Run("tap DeclineButton", "frames 100");
        game.Start("main");
        // A new Start reads the saved index and shows level 2.
        Assert.Contains("Digit1: [2]", game.Run("frames 3", "show"));
    }

    [Fact]
    public void ALossLogsTheFailureAndLoadsTheSameLevelAgain()
    {
        using var game = new Game().Start("main");
        var output = game.Run(DrawClear);
        Assert.Contains("success=0", output);
        // Splitting on the marker and subtracting one counts its occurrences. Two means the level
        // started again after the loss.
        Assert.Equal(2, output.Split("level_start").Length - 1);
        Assert.Equal(0, PlayerPrefs.GetInt("levelIndex"));
        Assert.Contains("Digit1: [1]", game.Run("show"));
    }

    [Theory]
    [InlineData(300, true)]
    [InlineData(0, false)]
    public void AnInterstitialShowsOnceTheIntervalHasPassed(int waitFrames, bool shown)
    {
        using var game = new Game().Start("main");
        // 300 idle frames before the win are enough for an interstitial to show after the level; 0
        // frames are not.
        game.Run($"frames {waitFrames}");
        var output = game.Run(DrawThroughEnemy) + game.Run("tap DeclineButton", "frames 100");
        Assert.Equal(shown, output.Contains("[MAX] INTER ad inter shown"));
    }

    [Fact]
    public void TheEnvSceneChangesEveryEnvSceneChangeIntervalLevels()
    {
        using var game = new Game().Start("main");
        game.Run("frames 1");
        // The first two levels use EnvDay, and after two wins EnvNight takes over.
        for (int level = 0; level < 2; level++)
        {
            Assert.Equal("EnvDay", Object.FindObjectOfType<EnvScene>().name);
            game.Run(DrawThroughEnemy);
            game.Run("tap DeclineButton", "frames 100");
        }
        Assert.Equal("EnvNight", Object.FindObjectOfType<EnvScene>().name);
        Assert.Equal(new Color(0.1f, 0.1f, 0.3f), Camera.main.backgroundColor);
    }
}
