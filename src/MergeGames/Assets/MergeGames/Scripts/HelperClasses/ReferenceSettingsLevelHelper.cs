/*
 * Chooses level settings from the player's progress. On every read, CurrentSettings scans the unit
 * data for the highest unit level and looks up the matching settings entry, falling back to the
 * entry for level 1.
 */
using UnityEngine;

namespace CyreLor
{
    public class ReferenceSettingsLevelHelper
    {
        private ReferenceUnits units;
        private ReferenceSettingsUnitLevels settingsUnitsLevels;

        public ReferenceSettingsUnitLevel CurrentSettings
        {
            get
            {
                var slots = ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units);
                long currentLevel = -1;

                foreach (DataUnit data in slots.Items)
                {
                    // Only units listed before the first one with OwnNumber 0 are counted: for
                    // owned levels 1, 2, 3 followed by an unowned unit, currentLevel ends at 3.
                    if (data.OwnNumber == 0)
                        break;

                    var unit = data.Reference;
                    if (unit.Level > currentLevel)
                        currentLevel = unit.Level;
                }

                ReferenceSettingsUnitLevel settings = null;

                // With no counted units, currentLevel stays -1, which is not a key, so the level-1
                // entry is returned. ItemsByLevel must contain key 1.
                if (!settingsUnitsLevels.ItemsByLevel.TryGetValue(currentLevel, out settings))
                {
                    settings = settingsUnitsLevels.ItemsByLevel[1];
                }

                return settings;
            }
        }

        /// <summary>
        /// Recomputes CurrentSettings on every read and returns the id of the unit at its
        /// FastBuyLevel.
        /// </summary>
        public string CurrentFastBuyUnitId { get => units.ItemsByLevel[CurrentSettings.FastBuyLevel].Id; }

        public ReferenceSettingsLevelHelper()
        {
            units = ExtensionsBase.GetRefs<ReferenceUnits>(ReferenceType.Units);
            settingsUnitsLevels = ExtensionsBase.GetRefs<ReferenceSettingsUnitLevels>(ReferenceType.LevelSettings);
        }
    }
}
