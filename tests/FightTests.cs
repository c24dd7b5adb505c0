/*
 * These tests check combat through the Game harness. Each test starts the "main" scene, feeds it
 * scripted input lines and then checks either the printed output or scene objects found by type.
 * The Fighter helper advances one frame so that the level exists, then hands back the enemy and
 * the body parts read from its "man" member. The damage tests call OnDamage directly and skip
 * drawing. The last tests check PID control: the "pid" scene over many frames, and the controller
 * arithmetic with no scene at all.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
    [Fact]
    public void APathDrawnThroughTheEnemyKillsItAndTheHeroWins()
    {
        using var game = new Game().Start("main");
        // The whole shared script runs here: the path is drawn through the enemy's head, the start
        // button is tapped, and 60 frames play out.
        var output = game.Run(GameLoopTests.DrawThroughEnemy);
        Assert.Contains("[Particles] HitEffect plays", output);
        Assert.Contains("[Particles] LethalEffect plays", output);
        // The vibration pattern is expected to appear in the same output as the lethal hit.
        Assert.Contains("[Vibrator] timings 0,80", output);
        var level = Object.FindObjectOfType<Level>();
        Assert.Same(level.Hero, level.Winner);
    }

    [Fact]
    public void EachFightersSwordLeavesATrailOfItsRecentFramesWhilePlaying()
    {
        using var game = new Game().Start("main");
        // Take(14) stops the script just after the start-button tap, and 15 frames then take the
        // place of the final 60. The fight is therefore still playing when "show" prints the
        // screen.
        var screen = game.Run(GameLoopTests.DrawThroughEnemy.Take(14).Append("frames 15").Append("show").ToArray());
        Assert.Contains("Hero sword trail: 40 vertices", screen);
        Assert.Contains("Enemy sword trail: 40 vertices", screen);
    }

    /// <summary>
    /// With only three frames and no drawing, both checks cover the trail as it first fills.
    /// </summary>
    [Fact]
    public void TheTrailHoldsEachRecentFrameFromTheStartAndIndexesOnlyItsVertices()
    {
        using var game = new Game().Start("main");
        game.Run("frames 3");
        var mesh = Object.FindObjectOfType<Level>().Hero.SwordObject.GetComponentInChildren<MeshFilter>().mesh;
        // After three frames the trail holds more than a single quad's four vertices.
        Assert.True(mesh.vertices.Count > 4);
        // Every index must point inside the vertex list, so no triangle reaches past the vertices
        // currently written.
        Assert.True(mesh.indices.Max() < mesh.vertices.Count);
    }

    [Fact]
    public void AClearPathLeavesTheOutcomeToTheEnemysLocus()
    {
        using var game = new Game();
        // The level index is written before Start so that the scene loads the level at index 1
        // rather than the first.
        PlayerPrefs.SetInt("levelIndex", 1);
        game.Start("main");
        // Take(8) keeps DrawClear up to its start-button tap and drops its closing 150 frames. The
        // 70 frames that follow give the enemy's path time to decide the fight.
        var output = game.Run(GameLoopTests.DrawClear.Take(8).ToArray()) + game.Run("frames 70");
        var level = Object.FindObjectOfType<Level>();
        Assert.Same(level.Enemy, level.Winner);
        Assert.Contains("[Vibrator] timings 0,80", output);
        Assert.NotNull(level.Enemy.GetComponentInChildren<Helmet>());
    }

    static (Player player, Man.BodyParts parts) Fighter(Game game)
    {
        game.Start("main").Run("frames 1");
        var enemy = Object.FindObjectOfType<Level>().Enemy;
        return (enemy, Scenes.Get<Man>(enemy, "man").Parts);
    }

    [Fact]
    public void DamageCostsThePartAndTheMainHpAndACutHeadKills()
    {
        using var game = new Game();
        var (enemy, parts) = Fighter(game);
        // A forearm hit of 25 is not lethal and leaves MainHp at 75.
        Assert.False(enemy.OnDamage(parts.LeftForearm, 25f));
        Assert.Equal(75f, enemy.MainHp);
        Assert.False(enemy.OnDamage(parts.Head, 20f));
        Assert.False(enemy.Dead);
        // The second 20-point head hit returns true and sets Dead, while the first did neither.
        Assert.True(enemy.OnDamage(parts.Head, 20f));
        Assert.True(enemy.Dead);
        // The head-cut effect plays exactly once.
        Assert.Equal(1, Scenes.Get<ParticleSystem>(Scenes.Get<Man>(enemy, "man"), "headCutEffect").playCount);
        // Damage dealt after death reports false.
        Assert.False(enemy.OnDamage(parts.Chest, 10f));
    }

    [Fact]
    public void MainHpAtZeroIsLethalWithoutACut()
    {
        using var game = new Game();
        var (enemy, parts) = Fighter(game);
        // A hit of 60 to the chest followed by 40 to a leg adds up to 100. The second hit drives
        // MainHp to 0 and returns true, yet Dead stays false, because no part was cut.
        Assert.False(enemy.OnDamage(parts.Chest, 60f));
        Assert.True(enemy.OnDamage(parts.LeftLeg, 40f));
        Assert.False(enemy.Dead);
        Assert.Equal(0f, enemy.MainHp);
        var tip = enemy.SwordTipPosition;
        // One frame after that lethal hit the fighter no longer holds a sword, and the recorded
        // tip position reads the same as before.
        game.Run("frames 1");
        Assert.False(enemy.HasSword);
        Assert.True(tip == enemy.SwordTipPosition);
    }

    [Fact]
    public void AnArmedFightersSwordMarksWhereADownedOpponentsBladeMeetsIt()
    {
        using var game = new Game();
        var (enemy, _) = Fighter(game);
        var hero = Object.FindObjectOfType<Level>().Hero;
        var heroMark = Scenes.Get<SwordTrajectory>(hero.SwordObject.GetComponent<Sword>(), "trajectory").zAxisHit;
        var enemyMark = Scenes.Get<SwordTrajectory>(enemy.SwordObject.GetComponent<Sword>(), "trajectory").zAxisHit;
        var (heroBefore, enemyBefore) = (heroMark.position, enemyMark.position);
        // The enemy is shifted by the offset between the two swords, so the enemy's sword lands on
        // the hero's.
        enemy.transform.position += hero.SwordObject.transform.position - enemy.SwordObject.transform.position;
        enemy.DebugKill();
        game.Run("frames 2");
        // Only the hero, who is still armed, moves his mark. The downed enemy's mark stays where
        // it was.
        Assert.False(heroMark.position == heroBefore);
        Assert.True(enemyMark.position == enemyBefore);
    }

    [Theory]
    [InlineData("X")]
    [InlineData("Y")]
    [InlineData("Z")]
    public void ThePidSceneTurnsTheRotatorTowardsATargetTurnedAboutEachAxis(string axis)
    {
        using var game = new Game().Start("pid");
        // Each "[Pid]" line ends with an angle. The key press turns the target about the chosen
        // axis.
        var angles = game.Run($"key {axis}", "frames 300").Split('\n').Where(l => l.StartsWith("[Pid]")).Select(l => float.Parse(l.Split(' ').Last())).ToList();
        // The first angle is above 50 and the one after 300 frames is below 1, so the rotator has
        // closed the gap.
        Assert.True(angles[0] > 50f);
        Assert.True(angles.Last() < 1f);
    }

    [Fact]
    public void ThePidControllerAddsProportionalIntegralAndDerivativeTerms()
    {
        // With only a proportional gain: 3 × 2 = 6.
        Assert.Equal(6f, new PidController1(3f, 0f, 0f).Update(2f, 0.1f));
        var integral = new PidController1(0f, 1f, 0f);
        integral.Update(2f, 0.5f);
        // With only an integral gain of 1, two updates of 2 × 0.5 sum to 2.
        Assert.Equal(2f, integral.Update(2f, 0.5f));
        integral.ResetError();
        Assert.Equal(0f, integral.ErrorSum);
        var derivative = new PidController1(0f, 0f, 1f);
        Assert.Equal(0f, derivative.Update(2f, 0.5f));
        // The first update gives 0. The second gives (4 − 2) / 0.5 = 4.
        Assert.Equal(4f, derivative.Update(4f, 0.5f));
        var vector = new PidController3(new PidSettings { kp = 2f, ki = 0f, kd = 1f });
        vector.Update(Vector3.zero, 0.5f);
        // The proportional term is 2 × (1,0,−1). The derivative term is (1,0,−1) / 0.5. Together
        // they give (4,0,−4).
        Assert.Equal(new Vector3(4f, 0f, -4f), vector.Update(new Vector3(1f, 0f, -1f), 0.5f));
    }
}
