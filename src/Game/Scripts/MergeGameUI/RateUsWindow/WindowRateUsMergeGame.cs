/*
 * Shows a rate-us window whose star images are all turned off on each show. The OK button plays a
 * scale tween and then counts the enabled stars. With at least one star it sends a Rate event with
 * that count, plays a sound, closes, and sets a string data entry to "True". Five stars also opens
 * the configured store page. With no stars nothing happens and the window stays open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowRateUsMergeGame : UI.Window
    {
        [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundOnButtonClick = 12;
        
        [SerializeField] private Image[] rateStars;
        [SerializeField] private string rateUsId = "strings.rateUs";
        [SerializeField] private string url = "https://play.google.com/store/apps/details?id=com.example.mergeship";
        
        [SerializeField, Space] private Button okButton;

        protected override void Awake()
        {
            base.Awake();
            okButton.onClick.AddListener(TweenOkButton);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            foreach (var star in rateStars)
                star.enabled = false;
        }

        private void TweenOkButton()
        {
            okButton.transform.TweenScale(OkButtonClick, TweenMode.PingPong);
        }
        
        private void OkButtonClick()
        {
            // The rating is the number of star images currently enabled, so selecting stars means
            // enabling their images.
            var qnt = 0;
            foreach (var star in rateStars)
                if (star.enabled)
                    qnt++;

            if (qnt > 0)
            {
                if (qnt == 5)
                    Application.OpenURL(url);
                Debug.LogError("Rate Game for " + qnt);
                Event(Message.Rate, qnt);
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);
                Close();
                
                ExtensionsBase.GetData<DataString>(ReferenceType.Strings, rateUsId).Set("True");
            }
        }
    }
}
