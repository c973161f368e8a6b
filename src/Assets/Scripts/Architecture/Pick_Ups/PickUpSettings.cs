/*
 * Serializable record for one pick-up, edited in the Inspector and read through IPickUpSettings.
 * It holds a name, an impact type, the buff interactor type that may receive it, and a Settings
 * block; all four are exposed read-only.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class PickUpSettings : IPickUpSettings
    {
        [SerializeField]
        private string name = "";

        [SerializeField]
        private ImpactType type = ImpactType.Permanent;

        [SerializeField]
        private BuffInteractorType interactor;

        /// <summary>
        /// Passed whole to whoever reads Settings; PickUpBonus loads it into its settings
        /// container.
        /// </summary>
        [SerializeField]
        private Settings settings;

        #region Api
        public string Name
        {
            get
            {
                return name;
            }
        }

        public ImpactType Type
        {
            get
            {
                return type;
            }
        }

        public BuffInteractorType InteractorType
        {
            get
            {
                return interactor;
            }
        }
        
        public Settings Settings
        {
            get
            {
                return settings;
            }
        }
        #endregion
    }
}
