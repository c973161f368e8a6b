/*
 * Base for UI buttons. Init binds the Button's click to a scale tween that is handed OnClick, and
 * OnClick plays the configured UI sound. Subclasses override OnClick and call the base to keep the
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class UIButtonBase : UIBase
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables

        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI)]
        private int soundOnButtonClick = 12;

        [SerializeField]
        private Button button;

        [SerializeField]
        private string key;
        #endregion
        protected override void Init()
        {
            base.Init();
            if (button == null)
            {
                button = GetComponent<Button>();
            }
            if (Application.isPlaying)
            {
                // RemoveAllListeners drops only listeners added from code, not persistent ones set
                // in the inspector. Repeated Init calls therefore leave a single tween listener.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(OnClickTween);
            }
        }

        protected virtual void OnClickTween()
        {
            transform.TweenScale(OnClick);
        }
        protected virtual void OnClick()
        {
            // A negative sound index turns the click sound off.
            if (soundOnButtonClick >= 0)
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);
            }
        }

        private void Update()
        {
            if (!key.IsNullOrEmpty())
            {
                // The key path calls OnClick directly, without the tween.
                if (UnityEngine.Input.GetButtonDown(key))
                {
                    OnClick();
                }
            }
        }
    }
}
