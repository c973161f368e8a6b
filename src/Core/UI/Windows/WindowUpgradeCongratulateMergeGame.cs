/*
 * Shows a congratulation window for a permanent bonus. When opened with a DataPermanentBonus as
 * the first parameter, it displays the description and icon of that bonus's current grade.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowUpgradeCongratulateMergeGame : Window
    {
        [SerializeField] private TextMeshProUGUI txtUpgradeDescription;
        [SerializeField] private Image imgUpgradeIcon;

        private DataPermanentBonus bonus;
        private ReferenceBonusGrade bonusGrade;

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            bonus = parameters.Get<DataPermanentBonus>(0);
            bonusGrade = bonus.CurrentGrade;
            // With no current grade nothing is written, so the text and icon keep what they showed
            // before.
            if (bonusGrade != null)
            {
                UpdateInfo(bonusGrade);
            }
        }

        private void UpdateInfo(ReferenceBonusGrade curBonus)
        {
            // Update text
            if (txtUpgradeDescription != null)
            {
                txtUpgradeDescription.text = curBonus.Description;
            }


            // Update icon 
            if (imgUpgradeIcon != null)
            {
                var currentIcon = ResourcesLoader.Load<Sprite>(curBonus.Icon);
                // A null sprite leaves the previous icon in place.
                if (currentIcon != null)
                {
                    imgUpgradeIcon.sprite = currentIcon;
                }
            }
        }
    }
}
