// Stand-in for the phone's vibrator and the Play store's asset-pack service. The vibrator prints each
// pattern it is given; the asset-pack service delivers the packs that were put into it and answers
// any other name with the error code PackUnavailable.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Android.OS
{
    public static class Vibrator
    {
        public static bool HasVibrator { get; set; } = true;
        public static void Vibrate(long[] timings, int[] amplitudes) =>
            Console.WriteLine($"[Vibrator] timings {string.Join(",", timings)} amplitudes {string.Join(",", amplitudes)}");
    }
}

namespace Google.Play.Core.AssetPacks
{
    public static class AssetPackService
    {
        public const int NoError = 0;
        public const int PackUnavailable = -2;
        private static readonly Dictionary<string, AssetBundle> packs = new Dictionary<string, AssetBundle>();

        /// <summary>Stand-in only: a pack the store holds.</summary>
        public static void Put(string packName, AssetBundle bundle) { packs[packName] = bundle; }

        public static void Fetch(string packName, Action<AssetBundle, int> onDone)
        {
            if (packs.TryGetValue(packName, out var bundle)) onDone(bundle, NoError);
            else onDone(null, PackUnavailable);
        }
    }
}
