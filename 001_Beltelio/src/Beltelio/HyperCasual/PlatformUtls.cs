/*
 * Forwards to Vibrator from Android.OS: it asks whether the device has a vibrator and passes a
 * timing pattern and its amplitudes straight through.
 */
namespace Beltelio.HyperCasual
{
    using Android.OS;

    /// <summary>
    /// 端末のバイブレーター
    /// </summary>
    public static class PlatformUtls
    {
        public static bool IsVibratorSupported()
        {
            return Vibrator.HasVibrator;
        }

        public static void VibratePattern(long[] pattern, int[] amplitudes)
        {
            Vibrator.Vibrate(pattern, amplitudes);
        }
    }
}
