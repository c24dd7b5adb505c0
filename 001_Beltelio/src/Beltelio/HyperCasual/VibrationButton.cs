/*
 * Toggle button that swaps its icon between two sprites and reports each new state to a callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Beltelio.HyperCasual
{    
    public class VibrationButton : MonoBehaviour
    {
        
        [SerializeField]
        private RectTransform root;
        [SerializeField]
        private Button button;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Sprite onSprite;
        [SerializeField]
        private Sprite offSprite;

        private System.Action<bool> onChange;

        private bool on;

        public void ManualStart(bool initialState, bool visible, System.Action<bool> onChange)
        {
            // The icon matches the initial state before the button is shown or hidden.
            this.on = initialState;

            UpdateView();

            root.gameObject.SetActive(visible);
            this.onChange = onChange;

            // Each click flips the state, redraws the icon, then calls onChange. Every ManualStart
            // call adds another listener, so it is meant to run once.
            button.onClick.AddListener(()=> {
                on = !on;
                UpdateView();
                onChange?.Invoke(on);
            });

        }

        void UpdateView()
        {
            if( on)
            {
                iconImage.sprite = onSprite;
            }
            else
            {
                iconImage.sprite = offSprite;
            }
            
        }
    }
}
