/*
 * Runs a reward button that the caller sets up once with ManualStart and then updates every frame
 * with whether a rewarded item is ready. While the item is not ready, the base image and movie
 * icon are tinted toward inactiveColorTint. The movie icon fades in, and a sound plays when
 * readiness changes. Pointer events set Pressed and invoke the callback passed in.
 */
namespace Beltelio.HyperCasual
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public partial class RewardButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] string soundName;
        [SerializeField] Color inactiveColorTint = new Color(1f, 1f, 1f, 0.25f);
        [SerializeField] Image baseImage = default;
        [SerializeField] Image movieIcon;
        [SerializeField] Image loadingIcon;
        [SerializeField] Text text;

        /// <summary>
        /// When true, readiness changes play no sound and the movie and loading icons are not
        /// re-tinted or toggled. When free is set, it also makes ManualStart hide the button.
        /// </summary>
        bool gm;
        /// <summary>
        /// Holds the inverse of the readiness seen on the last ManualUpdate. It starts false, so a
        /// first update that is not ready counts as a change and plays the sound.
        /// </summary>
        bool loading;
        Action onDown;
        Color originalMovieIconColor;
        Color originalBaseColor;

        public bool Pressed { get; private set; }

        SoundManager soundManager;

        public void ManualStart(Action onDown, bool free, string textOverride, SoundManager soundManager)
        {
            this.soundManager = soundManager;
            
            this.onDown = onDown;

            // The colours are captured once so that each frame's tint multiplies the originals
            // instead of compounding.
            originalBaseColor = baseImage.color;
            originalMovieIconColor = movieIcon.color;

            if (free)
            {
                if (gm)
                {
                    Hide();
                }
                else
                {
                    Show();
                }
            }

            if(!string.IsNullOrEmpty(textOverride))
            {
                text.text = textOverride;
            }

            movieIcon.SetAlpha(0);
        }

        public void ManualUpdate(bool rewardedReady, float deltaTime)
        {
            if (movieIcon.gameObject.activeSelf)
            {
                if (loading != !rewardedReady && !gm)
                {
                    // 状態が変わったらサウンド
                    soundManager.Play(soundName);
                }

                // Alpha rises by deltaTime each frame up to 1, so a fade from zero takes about one
                // second.
                var movieIconAlpha = Mathf.Min(movieIcon.color.a + deltaTime, 1f);
                movieIcon.SetAlpha(movieIconAlpha);
                baseImage.color = rewardedReady ? originalBaseColor : originalBaseColor * inactiveColorTint;

                if (!gm)
                {
                    movieIcon.color = rewardedReady ? originalMovieIconColor : originalMovieIconColor * inactiveColorTint;
                    // The colour assignment above replaced the alpha with the original or tinted
                    // value. This line re-applies the fade value, taking the smaller of the two.
                    movieIcon.SetAlpha(Mathf.Min(movieIconAlpha, movieIcon.color.a));

                    if (loadingIcon != null)
                    {
                        loadingIcon.enabled = !rewardedReady;
                        movieIcon.enabled = rewardedReady;
                    }
                }
            }

            loading = !rewardedReady;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Reset()
        {
            Release();
        }

        /// <summary>
        /// Pressed stays true until OnPointerUp or Reset clears it through Release.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Pressed = true;

            onDown.SafeInvoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Release();
        }

        void Release()
        {
            Pressed = false;
        }
    }
}
