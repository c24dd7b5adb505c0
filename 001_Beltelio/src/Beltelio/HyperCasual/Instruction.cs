/*
 * Shows a looping finger hint. The caller toggles it with Show and Hide and calls ManualUpdate
 * every frame, which slides the finger from start to end and then starts over.
 */
namespace Beltelio.HyperCasual
{
    using UnityEngine;
    using UnityEngine.UI;

    public class Instruction : MonoBehaviour
    {
        [SerializeField] Vector2 start = new Vector2(0f, 0f);
        [SerializeField] Vector2 end = new Vector2(0f, 0f);
        [SerializeField] float moveDuration = 0.5f;
        [SerializeField] GameObject root = default;
        [SerializeField] Image fingerImage = default;

        /// <summary>
        /// This reads activeInHierarchy, so it is false while any parent of root is inactive, even
        /// if root itself is active.
        /// </summary>
        public bool Visible { get { return root.activeInHierarchy; } }

        /// <summary>
        /// Seconds added up since ManualStart last reset it to zero.
        /// </summary>
        float time;

        public void ManualStart()
        {
            time = 0f;
        }

        public void Show()
        {
            root.SetActive(true);
            fingerImage.SetColor(Color.white);
        }

        public void Hide()
        {
            root.SetActive(false);
            fingerImage.SetColor(Color.clear);
        }

        public void ManualUpdate(float deltaTime)
        {
            time += deltaTime;
            // Wraps time into the range from 0 up to moveDuration. For example, a duration of 0.5
            // and a time of 0.7 give 0.2, which is a Lerp fraction of 0.4.
            var loopTime = Mathf.Repeat(time, moveDuration);
            fingerImage.rectTransform.anchoredPosition = Vector2.Lerp(start, end, (loopTime / moveDuration));
        }
    }
}
