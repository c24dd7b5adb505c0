/*
 * Checks asset pack loading two ways: through the text the assets scene shows, and directly
 * through PlayerAssetPackManager against packs put into AssetPackService.
 */
using Google.Play.AssetDelivery;
using Google.Play.AssetDelivery.Internal;
using Google.Play.Core.AssetPacks;
using UnityEngine;
using Xunit;

public class AssetTests
{
    [Fact]
    public void TheAssetsSceneLoadsAServedPackAndReportsAMissingOne()
    {
        using var game = new Game().Start("assets");
        var screen = game.Run("frames 1", "show");
        Assert.Contains("Request textures: loaded bundle textures", screen);
        Assert.Contains("Request missing: failed: BundleUnavailable", screen);
    }

    [Fact]
    public void AnOperationSucceedsOnlyWithoutAnError()
    {
        // Only "pack" is put, so the request for "absent" must end done but failed, with
        // BundleUnavailable.
        AssetPackService.Put("pack", new AssetBundle());
        var served = new PlayerAssetPackManager("pack").RequestAssetPack();
        var failed = new PlayerAssetPackManager("absent").RequestAssetPack();
        Assert.True(served.IsDone && served.IsSuccessful);
        Assert.True(failed.IsDone && failed.IsError && !failed.IsSuccessful);
        Assert.Equal(AssetDeliveryErrorCode.BundleUnavailable, failed.Error);
    }
}
