/*
 * Offers one purchase, looked up by purchaseId. When shown, it shows the purchase's full price on
 * the buy button. A click animates the button, starts the purchase and closes the window.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowGetADSFreeMergeGame : Window
    {
        [SerializeField]
        private string purchaseId = "mergeship.purchases.adsremove";

        [SerializeField]
        private Button buyButton;

        [SerializeField]
        private TextMeshProUGUI buttonCaption;

        private DataPurchase purchase;
        protected override void Awake()
        {
            base.Awake();
            this.buyButton.onClick.AddListener(this.TweenBuyButton);
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            // The purchase is looked up again each time the window is shown, so the caption shows
            // the current FullPrice.
            this.purchase = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, this.purchaseId);

            if (this.buttonCaption != null)
            {
                this.buttonCaption.text = this.purchase.FullPrice;
            }
        }

        private void TweenBuyButton()
        {
            // Buy runs only after the scale tween calls back, not on the click itself.
            this.buyButton.transform.TweenScale(this.buyButtonClick);
        }

        private void buyButtonClick()
        {
            // The window closes as soon as Buy returns; it does not wait for the purchase result.
            this.purchase.Buy();
            this.Close();
        }

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);
        }
    }
}
