/*
 * Shared sound names; SoundManager.Play finds a clip only when its name matches exactly.
 */
namespace Beltelio.HyperCasual
{
    /// <summary>
    /// 共通サウンドの名前
    /// </summary>
    public static class CommonSE
    {
        public const string Title = "Title";
    }
}
