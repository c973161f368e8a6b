/*
 * Shows a window presenting a unit. When it is opened with a ReferenceUnit as the first parameter,
 * it fills in the unit's translated name, its icon and one row for each stat. The stat rows are UI
 * items spawned under a placer and kept in a list, so each reopen destroys the previous rows
 * before adding new ones.
 */
namespace CyreLor
{
    using System.Collections.Generic;
    using CyreLor.UI;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class WindowUnitFreeUpgradeWowMergeGame : Window
    {
        [SerializeField] private TextMeshProUGUI txtNewUnitName;
        [SerializeField] private Image imgNewUnitIcon;
        [SerializeField] private RectTransform cntCharacterPlacer;
        
        private ReferenceUnit newUnit;
        /// <summary>
        /// Rows created by the last UpdateCharacters call. This is null until the first call, then
        /// reused and emptied on each later call.
        /// </summary>
        private List<IUIItem> charDescriptors;

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            newUnit = parameters.Get<ReferenceUnit>(0);
            UpdateInfo(newUnit);
        }

        private void UpdateInfo(ReferenceUnit unit)
        {
            if (txtNewUnitName != null)
            {
                txtNewUnitName.text = unit.Name.Translate();
            }

            if (imgNewUnitIcon != null)
            {
                var unitIcon = ResourcesLoader.Load<Sprite>(unit.Icon);
                // A failed load leaves whatever sprite the image already had.
                if (unitIcon != null)
                {
                    imgNewUnitIcon.sprite = unitIcon;
                }
            }

            UpdateCharacters(unit);
        }

        private void UpdateCharacters(ReferenceUnit unit)
        {
            if (charDescriptors == null)
            {
                charDescriptors = new List<IUIItem>();
            }
            else
            {
                // Destroying the old rows first keeps a reopened window from stacking a second
                // speed and earning pair under the placer.
                ClearDescriptors();
            }

            // Both rows read the Percent of a setting from the unit's data reference, so unit.Data
            // must be a DataUnit or the cast throws.
            charDescriptors.Add(CreateCharacterView("character_speed".Translate(), ((DataUnit)unit.Data).Reference.Settings[SettingName.Speed].Percent));
            charDescriptors.Add(CreateCharacterView("character_earning".Translate(), ((DataUnit)unit.Data).Reference.Settings[SettingName.Earning].Percent));
        }

        private void ClearDescriptors()
        {
            if (charDescriptors != null)
            {
                foreach (var descriptor in charDescriptors)
                {
                    descriptor.DestroySelf();
                }
                charDescriptors.Clear();
            }
        }

        private IUIItem CreateCharacterView(string charLabel, float charValue)
        {
            // Each row is an ItemCharacterView item parented to cntCharacterPlacer and given the
            // label and the value, in that order.
            return UIItemType.ItemCharacterView.Create(cntCharacterPlacer, new object[]
            {
                charLabel, charValue,
            });
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnDestroy() 
        {
            base.OnDestroy();
        }
    }
}
