/*
 * Moves on from the loading screen once the profile has loaded. Progress messages drive a slider
 * and a whole-number percent label. When the profile arrives, ToNext reads the privacy-policy flag
 * and requests either the policy page or the base page. The policy-agreed message sets that flag
 * and runs ToNext again, so the base page follows.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.COMMON
{
    public class WindowLoadingScreen : UI.Window
    {
        [SerializeField] private Slider loadingProgressSlider;
        [SerializeField] private TextMeshProUGUI percentText;
        [SerializeField] private string dataPrivacyBoolId = "bools.privacyPolicy";
        [SerializeField] private RateUsHelper rateUsHelper;

        /// <summary>
        /// Assigned only in ToNext, so the agreed message needs a ProfileLoaded message before it.
        /// </summary>
        private DataBool dataPrivatePolicy;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.ProfileLoaded:
                    ToNext();
                    break;
                case Message.LoadingProgress:
                    {
                        if (loadingProgressSlider != null)
                        {
                            // The first float parameter is taken as progress in the 0–1 range.
                            loadingProgressSlider.value = parameters.Get<float>(0);
                        }

                        if (percentText != null)
                        {
                            // Scales the slider value to a truncated percent, e.g. 0.456 becomes
                            // 45.
                            percentText.text = ((int)(loadingProgressSlider.value * 100)).ToString();
                        }

                        break;
                    }
                case Message.PrivatePolicyAgreed:
                    // Persists the agreement before ToNext re-reads the flag, so the flag is now
                    // true and the base page is requested.
                    dataPrivatePolicy.Set(true);
                    ToNext();
                    break;
            }
        }

        private void ToNext()
        {
            dataPrivatePolicy = ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, dataPrivacyBoolId);
            // A missing flag counts as agreed: only a flag that exists and is false sends the user
            // to the policy page.
            if (dataPrivatePolicy != null && dataPrivatePolicy.Value == false)
            {
                Event(Message.RequestPage, Page.PrivatePolicy);
            }
            else
            {
                Event(Message.RequestPage, Page.Base);
            }
        }
    }
}
