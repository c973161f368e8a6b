/*
 * Announces a newly unlocked unit. It shows the unit's translated name and icon, the hidden icon
 * of the next unit when there is one, and views for its speed and earning settings. AfterShow
 * takes the unit from the first parameter and passes it to UpdateInfo. UpdateInfo fills the texts
 * and icons, then calls UpdateCharacters, which replaces the previous setting views.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.Collections.Generic;

namespace CyreLor
{
    public class WindowNewResearchMergeGame : UI.Window
    {
        [SerializeField]
        private TextMeshProUGUI txtNewUnitName;

        [SerializeField]
        private Image imgNewUnitIcon;

        [SerializeField]
        private Image imgNexUnitHiddenIcon;

        [SerializeField]
        private RectTransform cntCharacterPlacer;

        private ReferenceUnit newUnit;

        private List<IUIItem> charDescriptors;

        #region Service
        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            newUnit = parameters.Get<ReferenceUnit>(0);

            UpdateInfo(newUnit);
        }

        private void UpdateInfo(ReferenceUnit unit)
        {
            if(txtNewUnitName != null)
            {
                txtNewUnitName.text = unit.Name.Translate();
            }

            if (imgNewUnitIcon != null)
            {
                var icon = ResourcesLoader.Load<Sprite>(unit.Icon);

                if (icon != null)
                {
                    imgNewUnitIcon.sprite = icon;
                }
            }

            if (imgNexUnitHiddenIcon != null)
            {
                // The next-unit frame (the image's parent) is shown only when the unit has a
                // NextUnit. Its sprite is swapped only when the hidden icon loads.
                bool hasNextUnit = false;
                if(unit.NextUnit != null)
                {
                    hasNextUnit = true;
                    var icon = ResourcesLoader.Load<Sprite>(unit.NextUnit.IconHidden);

                    if (icon != null)
                    {
                        imgNexUnitHiddenIcon.sprite = icon;
                    }
                }
                else
                {
                    hasNextUnit = false;
                }
                imgNexUnitHiddenIcon.transform.parent.gameObject.SetActive(hasNextUnit);
            }

            UpdateCharacters(unit);
        }

        /// <summary>
        /// Requires unit.Data to be a DataUnit. The speed and earning Percent values are read from
        /// its reference's settings, and each gets one view under cntCharacterPlacer, so each
        /// showing ends with two views.
        /// </summary>
        private void UpdateCharacters(ReferenceUnit unit)
        {
            if(charDescriptors == null)
            {
                charDescriptors = new List<IUIItem>();
            }
            else
            {
                ClearDescriptors();
            }

            charDescriptors.Add(CreateCharacterView("character_speed".Translate(), ((DataUnit)unit.Data).Reference.Settings[SettingName.Speed].Percent));

            charDescriptors.Add(CreateCharacterView("character_earning".Translate(), ((DataUnit)unit.Data).Reference.Settings[SettingName.Earning].Percent));
        }

        /// <summary>
        /// Destroys each descriptor view and empties the list so it can be refilled.
        /// </summary>
        private void ClearDescriptors()
        {
            if(charDescriptors != null)
            {
                foreach (var item in charDescriptors)
                {
                    item.DestroySelf();
                }

                charDescriptors.Clear();
            }
        }

        private IUIItem CreateCharacterView(string charLabel, float charValue)
        {
            return UIItemType.ItemCharacterView.Create(cntCharacterPlacer, charLabel, charValue);
        }
        #endregion

        #region Events
        #endregion

        #region Reactions
        #endregion

        #region Main
        private void OnDisable()
        {
        }

        protected override void Start()
        {
            base.Start();

           
        }

        

        protected override void OnDestroy()
        {
            base.OnDestroy();

            
        }
        #endregion
    }
}
