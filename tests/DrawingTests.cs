/*
 * Drives the main and spline scenes through Game's text commands and checks the lines they draw,
 * then tests the spline classes and PolylineUtil.Equalize directly on generated points. Pointer
 * commands take screen pixels, so drawn points are mapped back through Camera.main for comparison.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DrawingTests
{
    [Fact]
    public void ADragInTheMainSceneDrawsTheHeroLineThroughTheDraggedPointsAndTheEnemyLocusShows()
    {
        using var game = new Game().Start("main");
        game.Run("frames 3", "down 200 600", "frames 1", "move 400 640", "frames 1", "move 580 670", "frames 1", "up");
        var hero = GameObject.Find("HeroLocus").GetComponent<LineRenderer>();
        // Each vertex is mapped back to pixels, so every dragged point must lie within 5 pixels of
        // some vertex of the hero line.
        var onScreen = Enumerable.Range(0, hero.positionCount).Select(i => (Vector2)Camera.main.WorldToScreenPoint(hero.GetPosition(i))).ToList();
        foreach (var dragged in new[] { new Vector2(200, 600), new Vector2(400, 640), new Vector2(580, 670) })
        {
            Assert.Contains(onScreen, p => (p - dragged).magnitude < 5f);
        }
        Assert.True(GameObject.Find("EnemyLocus").GetComponent<LineRenderer>().positionCount > 10);
    }

    [Fact]
    public void TheSplineSceneDrawsNaturalAndBasisLinesAndItsKeysWork()
    {
        using var game = new Game().Start("spline");
        // The drag has no up, so the pointer is still held when the keys below are pressed.
        string[] drag = { "down 100 600", "frames 2", "move 300 700", "frames 2", "move 500 600", "frames 2", "move 600 800", "frames 2" };
        game.Run(drag);
        Assert.Contains("DrawnLine: 8 points", game.Run("show"));
        Assert.DoesNotContain(" 0 points", game.Run("show"));
        Assert.Contains("True,3:Natural", game.Run("key UpArrow", "key UpArrow", "frames 1", "show"));
        Assert.Contains("True,2:Natural", game.Run("key DownArrow", "frames 1", "show"));
        // Splitting on the phrase and subtracting one counts its occurrences, so exactly three
        // shown lines must report no points.
        Assert.Equal(3, game.Run("key Tab", "show").Split(" 0 points").Length - 1);
        Assert.Contains("False,2:Basis", game.Run("up", "key Tab", "frames 1", "show"));
        game.Run(drag);
        Assert.DoesNotContain(" 0 points", game.Run("show"));
        // The K key is expected to print through Debug.DrawLine, whose output starts with
        // [DrawLine].
        Assert.Contains("[DrawLine]", game.Run("up", "key K"));
    }

    /// <summary>
    /// Samples a sine curve with points step apart in x and gives point i the time i * step. For 60
    /// and 0.1 that spans x from 0 to 5.9.
    /// </summary>
    static (List<Vector3> points, List<float> times) Wave(int count, float step)
    {
        var points = Enumerable.Range(0, count).Select(i => new Vector3(i * step, Mathf.Sin(i * step), 0)).ToList();
        return (points, points.Select((_, i) => i * step).ToList());
    }

    [Fact]
    public void AFittedQuadSplineStaysWithinItsErrorOfThePointsInFewerPieces()
    {
        var (points, times) = Wave(60, 0.1f);
        var spline = new QuadSpline(points, times, 0.01f);
        Assert.InRange(spline.IntervalCount, 2, 30);
        for (int i = 0; i < points.Count; i++)
        {
            Assert.True((spline.Evaluate(times[i]) - points[i]).magnitude <= 0.0101f, $"point {i}");
        }
    }

    [Fact]
    public void ANaturalSplineMeetsEveryPointAtItsTime()
    {
        var points = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 2, 0), new Vector3(3, 1, 1), new Vector3(4, 4, 0), new Vector3(6, 0, 2) };
        var times = new List<float> { 0f, 0.5f, 2f, 2.5f, 4f };
        var spline = new NaturalCubicSpline(points, times);
        for (int i = 0; i < points.Count; i++)
        {
            Assert.True((spline.Evaluate(times[i]) - points[i]).magnitude < 1e-4f, $"point {i}");
        }
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(3)]
    public void ABSplineOfEachOrderStartsAndEndsAtTheEndPoints(int order)
    {
        var (points, _) = Wave(6, 0.5f);
        var spline = new BSpline3d(points, order);
        Assert.True((spline.Evaluate(spline.BeginTime) - points[0]).magnitude < 1e-4f);
        Assert.True((spline.Evaluate(spline.EndTime) - points[5]).magnitude < 1e-4f);
    }

    [Fact]
    public void EqualizingSpacesThePointsAStepApartAlongThePolyline()
    {
        // The polyline is 0.25 + 1 = 1.25 long, so points every 0.1 give 13 (0 to 1.2) plus the
        // end point, 14 in all. The gap across the corner is the chord from (0.2,0) to
        // (0.25,0.05), about 0.0707, hence the 0.07 floor. The last gap of 0.05 is left out of the
        // loop.
        var equalized = PolylineUtil.Equalize(new[] { Vector3.zero, new Vector3(0.25f, 0, 0), new Vector3(0.25f, 1, 0) }, 0.1f);
        Assert.Equal(14, equalized.Count);
        for (int i = 1; i < equalized.Count - 1; i++)
        {
            Assert.InRange(Vector3.Distance(equalized[i - 1], equalized[i]), 0.07f, 0.1001f);
        }
        Assert.Equal(new Vector3(0.25f, 1, 0), equalized[13]);
    }
}
