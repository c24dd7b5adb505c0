/*
 * These tests check the library pieces directly: ad impression data, WeakEncrypter and FileWriter
 * storage under the test's data folder, and complex arithmetic. The storage calls report success
 * by returning or passing a null error.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Beltelio;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void AShownAdHandsItsImpressionDataAsJson()
    {
        using var game = new Game().Start("main");
        game.Run("frames 1");
        var service = UnityEngine.Object.FindObjectOfType<Beltelio.HyperCasual.SystemService>();
        // The impression JSON is already in the output without running any frames.
        service.StartCoroutine(service.CoShowInterstitial());
        Assert.Contains("[Impression] {\"AdUnitIdentifier\":\"inter\",\"AdFormat\":\"INTER\"", game.Output);
    }

    [Fact]
    public void WeakEncrypterLoadsBackWhatItSavedAndAWrongKeyFails()
    {
        using var game = new Game();
        Directory.CreateDirectory(game.DataPath);
        var path = Path.Combine(game.DataPath, "save.bin");
        // A null result from Save means it succeeded.
        Assert.Null(WeakEncrypter.Save(new LevelTable { levelNames = new[] { "Level1", "Level2" } }, "key", path));
        // The file does not hold the plain level names.
        Assert.NotEqual("Level1", File.ReadAllText(path));
        Assert.Null(WeakEncrypter.Load<LevelTable>("key", path, out var table));
        Assert.Equal(new[] { "Level1", "Level2" }, table.levelNames);
        // Loading with another key gives back an error.
        Assert.NotNull(WeakEncrypter.Load<LevelTable>("other", path, out _));
        // A plain string goes through the same round trip.
        Assert.Null(WeakEncrypter.Save("plain text", "key", path));
        Assert.Null(WeakEncrypter.Load("key", path, out string text));
        Assert.Equal("plain text", text);
    }

    [Fact]
    public void FileWriterSavesAndLoadsBackAndReportsAMissingFile()
    {
        using var game = new Game();
        Directory.CreateDirectory(game.DataPath);
        var path = Path.Combine(game.DataPath, "file.txt");
        using var saved = new ManualResetEventSlim();
        // The callback arrives on another thread, so the test waits on the event for up to 2000
        // ms.
        new FileWriter().SaveAsync(path, "saved text", e => { Assert.Null(e); saved.Set(); });
        Assert.True(saved.Wait(2000));
        byte[] bytes = null;
        Exception error = null;
        using var loaded = new ManualResetEventSlim();
        FileWriter.LoadBinaryAsync(path, (b, e) => { bytes = b; loaded.Set(); });
        Assert.True(loaded.Wait(2000));
        Assert.Equal("saved text", System.Text.Encoding.UTF8.GetString(bytes));
        var writer = new FileWriter();
        string seen = null;
        using var both = new CountdownEvent(2);
        // Both saves go through one writer. The first callback still sees "first", and the file
        // ends as "second", so the writes run in the order they were queued.
        writer.SaveAsync(path, "first", e => { seen = File.ReadAllText(path); both.Signal(); });
        writer.SaveAsync(path, "second", e => both.Signal());
        Assert.True(both.Wait(2000));
        Assert.Equal("first", seen);
        Assert.Equal("second", File.ReadAllText(path));
        loaded.Reset();
        // A missing file gives null bytes and a FileNotFoundException.
        FileWriter.LoadBinaryAsync(path + ".missing", (b, e) => { bytes = b; error = e; loaded.Set(); });
        Assert.True(loaded.Wait(2000));
        Assert.Null(bytes);
        Assert.IsType<FileNotFoundException>(error);
    }

    [Fact]
    public void ComplexArithmeticAndSquareRoots()
    {
        // (1+2i)(3+4i) = 3 + 4i + 6i + 8i² = −5 + 10i.
        var product = Complex.CreateMul(new Complex(1, 2), new Complex(3, 4));
        Assert.Equal("-5 + 10i", product.ToString());
        // The square roots of −4 are +2i and −2i, in that order.
        new Complex(-4).Sqrt(out var x0, out var x1);
        Assert.Equal("2i", x0.ToString());
        Assert.Equal("-2i", x1.ToString());
        // (2+i)² = 4 + 4i − 1 = 3 + 4i.
        new Complex(3, 4).Sqrt(out x0, out _);
        Assert.Equal("2 + i", x0.ToString());
        // The first cube root of −8 is the real root −2.
        new Complex(-8).CubicRoot(out var root0, out _, out _);
        Assert.Equal("-2", root0.ToString());
        foreach (var z in new[] { new Complex(8), new Complex(-8), new Complex(3, 4) })
        {
            z.CubicRoot(out root0, out var root1, out var root2);
            z.CubicRoot(out Complex root);
            // The single-output overload gives the same root as the first of the three.
            Assert.Equal(root0, root);
            // Each of the three roots, cubed, must come back to z within 3 decimals.
            foreach (var cube in new[] { root0, root1, root2 }.Select(x => Complex.CreateMul(Complex.CreateMul(x, x), x)))
            {
                Assert.Equal(z.r, cube.r, 3);
                Assert.Equal(z.i, cube.i, 3);
            }
        }
    }
}
