/*
 * These tests check the sword selection wheel: how it turns, how locked swords and blade colours
 * behave, and how a reward unlocks one. A choice is confirmed by reading the saveData JSON kept in
 * PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class SelectionTests
{
    /// <summary>
    /// The saved JSON is read back, and a fresh SaveData is used when that yields null.
    /// </summary>
    static SaveData Saved() => JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("saveData")) ?? new SaveData();

    [Fact]
    public void TheWheelShowsTheSwordsLockedOnesLockedAndTurnsWithADragAndTheCursors()
    {
        using var game = new Game().Start("main");
        var screen = game.Run("frames 3", "show");
        Assert.Contains("DefaultSword: BlueBlade blade", screen);
        Assert.Contains("Katana: Locked blade", screen);
        var selection = Object.FindObjectOfType<SwordSelection>();
        // The drag sets the wheel to −60, and 100 frames let it settle.
        game.Run("drag SwordSelection -60", "frames 100");
        Assert.Equal(-60f, Scenes.Get<float>(selection, "rotation"), 1f);
        // One tap on the left cursor turns the wheel by +30, from −60 to −30.
        game.Run("tap LeftCursor", "frames 100");
        Assert.Equal(-30f, Scenes.Get<float>(selection, "rotation"), 1f);
        // Two left taps and one right tap, all in the same step, still leave the wheel at −30.
        game.Run("tap LeftCursor", "tap LeftCursor", "tap RightCursor", "frames 100");
        Assert.Equal(-30f, Scenes.Get<float>(selection, "rotation"), 1f);
    }

    [Fact]
    public void PickingAnUnlockedSwordAndColourChangesTheHerosSwordAndTheSavedChoiceALockedOneNothing()
    {
        using var game = new Game();
        var save = new SaveData();
        // Katana and RedBlade are unlocked in the save before Start reads it.
        save.Unlock("Katana", "RedBlade");
        PlayerPrefs.SetString("saveData", JsonUtility.ToJson(save));
        game.Start("main").Run("frames 3", "tap KatanaButton", "tap RedBladeButton", "frames 2");
        var hero = Object.FindObjectOfType<Level>().Hero;
        Assert.Equal("Katana", hero.SwordObject.name);
        Assert.Equal("RedBlade", hero.BladeMaterial.name);
        Assert.Equal("Katana", Saved().usingSwordName);
        Assert.Equal("RedBlade", Saved().usingBladeMaterialName);
        // GreatSword and GoldBlade are still locked, so neither the hero nor the save changes.
        game.Run("tap GreatSwordButton", "tap GoldBladeButton", "frames 2");
        Assert.Equal("Katana", hero.SwordObject.name);
        Assert.Equal("RedBlade", Saved().usingBladeMaterialName);
    }

    [Theory]
    [InlineData("AcceptButton", true)]
    [InlineData("DeclineButton", false)]
    public void AfterALevelWithARewardAcceptingUnlocksTheSwordAndDecliningDoesNot(string button, bool unlocked)
    {
        using var game = new Game().Start("main");
        game.Run(GameLoopTests.DrawThroughEnemy);
        // The reward offered after the win is Katana. Only accepting it unlocks the sword and
        // removes "Locked" from the wheel.
        game.Run($"tap {button}", "frames 100");
        Assert.Equal(unlocked, Saved().CheckedUnlocked("Katana"));
        Assert.Equal(unlocked, !game.Run("show").Contains("Katana: Locked blade"));
    }
}
