/*
 * Settings window that shows the version, the player's name and id, and the on/off captions for
 * sound, music and vibration. Both player strings are looked up once in Awake. All the text and
 * the visibility of the rate-us and remove-ads buttons are refreshed each time the window is
 * shown. The sound and music toggles can play a ping-pong scale tween that ends in a callback.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowSettings : UI.Window
    {
        [SerializeField] private string dataUserNameStringId = "strings.login";
        [SerializeField] private string dataUserIdRefId = "strings.playerId";
        [SerializeField] private Toggle soundSwitcherToggle;
        [SerializeField] private Toggle musicSwitcherToggle;
        [SerializeField] private Toggle vibrationSwitcherToggle;
        [SerializeField] private RectTransform freeADSButtonRect;
        [SerializeField] private RectTransform rateUsButton;
        [SerializeField] private TextMeshProUGUI soundSwitcherText;
        [SerializeField] private TextMeshProUGUI musicSwitcherText;
        [SerializeField] private TextMeshProUGUI vibrationSwitcherText;
        [SerializeField] private TextMeshProUGUI userNickNameText;
        [SerializeField] private TextMeshProUGUI appVersionText;
        [SerializeField] private TextMeshProUGUI userIDText;
        [SerializeField] private string rateUsId = "strings.rateUs";
        [SerializeField] private string dataPurchaseRemoveAdsId = "zalrarel.mergeship.purchases.adsremove";
        /// <summary>
        /// Player name data, bound in Awake and read on each show.
        /// </summary>
        private DataString dataString;
        /// <summary>
        /// Player id data, bound in Awake and read on each show.
        /// </summary>
        private DataString dataStringUserId;

        /// <summary>
        /// Sets each caption from its toggle's current state through the translated on or off text.
        /// Callers run it after a toggle changes.
        /// </summary>
        public void UpdateToggleStrings()
        {
            if (soundSwitcherToggle.isOn)
            {
                soundSwitcherText.text = "caption_sound_on".Translate();
            }
            else
            {
                soundSwitcherText.text = "caption_sound_off".Translate();
            }

            if (musicSwitcherToggle.isOn)
            {
                musicSwitcherText.text = "caption_music_on".Translate();
            }
            else
            {
                musicSwitcherText.text = "caption_music_off".Translate();
            }

            if (vibrationSwitcherToggle.isOn)
            {
                vibrationSwitcherText.text = "caption_vibration_on".Translate();
            }
            else
            {
                vibrationSwitcherText.text = "caption_vibration_off".Translate();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Bound once here, so UpdateData reads the same data objects every time the window is
            // shown.
            dataStringUserId = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, dataUserIdRefId);
            dataString = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, dataUserNameStringId);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            UpdateData();
        }

        private void OnSoundSwitch()
        {
        }

        private void OnMusicSwitch()
        {
        }

        /// <summary>
        /// Plays a ping-pong scale tween on the toggle and calls the switch handler when it
        /// finishes.
        /// </summary>
        private void OnSoundSwitchTween()
        {
            soundSwitcherToggle.transform.TweenScale(OnSoundSwitch, TweenMode.PingPong);
        }

        private void OnMusicSwitchTween()
        {
            musicSwitcherToggle.transform.TweenScale(OnMusicSwitch, TweenMode.PingPong);
        }

        private void UpdateData()
        {
            if (appVersionText)
            {
                // Combines a translated label with the version reported by the development-info
                // service.
                appVersionText.text = "c_version".Translate() + ": " + ExtensionsBase.Instance<IDevelopmentInfo>(StaticType.DevelopmentInfo).Version;
            }

            if (userNickNameText)
            {
                userNickNameText.text = dataString.Value;
            }

            if (userIDText)
            {
                userIDText.text = "c_id".Translate() + ": " + dataStringUserId.Value;
            }

            var rateUs = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, rateUsId);
            if (rateUs != null)
            {
                // The rate-us flag is stored as a string, and only the exact value "True" hides
                // the button.
                rateUsButton.gameObject.SetActive(rateUs.Value != "True");
            }

            var dataPurchase = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, dataPurchaseRemoveAdsId);
            if (freeADSButtonRect != null)
            {
                // The remove-ads button is shown only when the purchase data exists and has no
                // recorded purchases.
                freeADSButtonRect.gameObject.SetActive(dataPurchase != null && dataPurchase.Count < 1);
            }
        }
    }
}
