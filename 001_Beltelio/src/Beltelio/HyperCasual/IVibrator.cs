/*
 * Contract for device vibration: whether the device can vibrate, whether vibration is on, a switch
 * for it, and weak and strong pulses.
 */
namespace Beltelio.HyperCasual
{
    public interface IVibrator
    {
        bool HasVibrator { get; }
        bool VibrationEnabled { get; }

        void SetEnableVibration(bool enabled);

        void VibrateWeak();
        void VibrateStrong();
    }
}
