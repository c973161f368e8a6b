/*
 * Announces a newly unlocked skin. When shown, it takes the unlocked unit from its parameters and
 * fills in the skin's icon and translated name.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowSkinUnlocked : UI.Window
    {
        [SerializeField] private Image skinIcon;
        [SerializeField] private TextMeshProUGUI skinName;
        private DataUnitCrowd dataUnit;

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            dataUnit = parameters.Get<DataUnitCrowd>(0);

            if (dataUnit != null)
            {
                // A failed load keeps the icon that is already in the Image.
                var icon = ResourcesLoader.Load<Sprite>(dataUnit.Reference.Icon);
                if (icon != null)
                {
                    skinIcon.sprite = icon;
                }
                if (skinName != null)
                {
                    skinName.text = dataUnit.Reference.Name.Translate();
                }
            }
        }
    }
}
