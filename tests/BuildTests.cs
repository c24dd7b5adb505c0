/*
 * Starts each scene, runs ten frames, and expects the shown text to contain the given marker
 * string.
 */
using Xunit;

public class BuildTests
{
    [Theory]
    [InlineData("main", "LevelIndex")]
    [InlineData("spline", "InfoText: False,2:Natural")]
    [InlineData("pid", "[Pid] remaining angle")]
    [InlineData("assets", "Request textures")]
    public void EachSceneBuildsRunsAndShows(string scene, string expected)
    {
        using var game = new Game().Start(scene);
        Assert.Contains(expected, game.Run("frames 10", "show"));
    }
}
