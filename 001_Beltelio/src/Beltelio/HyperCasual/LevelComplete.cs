/*
 * Toggles a level-complete image on and off. ManualStart passes an alpha of 0 to the image before
 * it is first shown.
 */
namespace Beltelio.HyperCasual
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LevelComplete : MonoBehaviour
    {
        [SerializeField] Image image;

        public void Show()
        {
            image.SetActive(true);
        }

        public void Hide()
        {
            image.SetActive(false);
        }

        public void ManualStart()
        {
            image.SetAlpha(0);
        }
    }
}
