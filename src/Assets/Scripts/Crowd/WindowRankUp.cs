/*
 * Displays a reached rank. AfterShow takes an IRank from the parameters, and UpdateData loads its
 * icon sprite through ResourcesLoader. When the rank has rewards, it shows the first reward's
 * amount with a plus sign. Each view element is optional and skipped when not assigned.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowRankUp : Window
    {
        [SerializeField]
        private Image rankIcon;
        [SerializeField]
        private Image rewardIcon;

        [SerializeField]
        private TextMeshProUGUI rewardAmountText;

        [SerializeField]
        private RectTransform rewardPlacer;

        private IRank rank;

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            this.rank = parameters.Get<IRank>(0);

            UpdateData();
        }

        private void UpdateData()
        {
            Sprite load = null;

            if(rankIcon)
            {
                load = this.ResourcesLoader.Load<Sprite>(rank.Icon);

                // A failed load leaves the sprite already on the image.
                if (load != null)
                {
                    rankIcon.sprite = load;
                }
            }

            if (rewardIcon && rank.Rewards.Items.Count > 0)
            {
                if (load != null)
                {
                    rankIcon.sprite = load;
                }

                if (rewardAmountText)
                {
                    // The first reward item is cast to IPrice; an amount string of 100 is shown as
                    // +100.
                    rewardAmountText.text = "+" + ((IPrice)rank.Rewards.Items[0]).GetAmountString(this.Payer);
                }
            }
        }
    }
}
