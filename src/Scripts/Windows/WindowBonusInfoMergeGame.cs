/*
 * Shows a bonus name and icon taken from an IPrice passed in at index 0, then closes itself after
 * timeoutSec seconds.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowBonusInfoMergeGame : Window
    {
        /// <summary>
        /// Number of seconds passed to Close when the window is shown.
        /// </summary>
        [SerializeField]
        private int timeoutSec = 5;

        [SerializeField]
        private TextMeshProUGUI txtBonusName;

        [SerializeField]
        private Image imgBonusIcon;

        private IPrice price;

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            
            this.price = parameters.Get<IPrice>(0);
            // If no IPrice is given, the text and icon keep whatever they showed before, but the
            // timed close still runs.
            if(this.price != null)
            {
                this.UpdateInfo();
            }

            this.Close(this.timeoutSec);
        }

        private void UpdateInfo()
        {
            if(this.txtBonusName != null)
            {
                // When TextRight is empty, the translated amount string is shown; otherwise the
                // translated TextRight is shown.
                this.txtBonusName.text = this.price.TextRight.IsNullOrEmpty() ? (string)this.price.GetAmountString(Payer).Translate() : this.price.TextRight.Translate();
            }

            if (this.imgBonusIcon != null)
            {
                Sprite icon = this.ResourcesLoader.Load<Sprite>(this.price.Icon);
                // If the load fails, the previous sprite stays in place.
                if (icon != null)
                {
                    this.imgBonusIcon.sprite = icon;
                }
            }
        }
    }
}
