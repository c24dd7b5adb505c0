/*
 * Plays named one-shot clips through one AudioSource, and stays silent while sound is switched
 * off.
 */
namespace Beltelio.HyperCasual
{
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// 名前でサウンドを再生します。サウンドが無効の間は鳴らしません。
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        [SerializeField] AudioSource source;
        [SerializeField] AudioClip[] clips;
        [SerializeField] bool enableBackgroundMusic;

        /// <summary>
        /// Starts true, so sounds play until SetEnableSound(false) is called.
        /// </summary>
        bool soundEnabled = true;

        public bool EnableBackgroundMusic { get { return enableBackgroundMusic; } }

        public void SetEnableSound(bool enabled)
        {
            soundEnabled = enabled;
        }

        public void Play(string name)
        {
            // Takes the first clip whose name matches. An unknown name gives null, and nothing
            // plays.
            var clip = clips.FirstOrDefault(c => c.name == name);
            if (soundEnabled && clip != null)
            {
                // PlayOneShot lets overlapping sounds share the single source without cutting each
                // other off.
                source.PlayOneShot(clip);
            }
        }
    }
}
