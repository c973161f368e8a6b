/*
 * Map card that shows an IMapEntity's icon and a three-line title, and lets a toggle set the map's
 * availability. Initialize stores the entity and fills each widget that is assigned. Later toggle
 * changes are written back to the entity through OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemMap : UIBase, IUIItem
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables
        private IMapEntity mapEntity;
        [SerializeField]
        private Image image;
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private Text title;
        #endregion
        /// <summary>
        /// ID comes from the stored entity, so it is meaningful only after Initialize. The setter
        /// ignores any value.
        /// </summary>
        public int ID { get { return mapEntity.ID; } set {  } }

        public UIItemType ItemType { get { return UIItemType.ItemMap; } }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            mapEntity = parameters.Get<IMapEntity>(0);
            if (mapEntity == null)
            {
                // A null entity leaves every widget as it is in the prefab.
                return;
            }
            if (image != null)
            {
                image.sprite = mapEntity.IconSprite;
            }
            if (title != null)
            {
                // The lines are code name, location and the rank system's current rank. Each label
                // is translated and upper-cased.
                title.text = $"{"label_CodeName".Translate().ToUpper()}: {mapEntity.Name.Translate()}\n{"label_Location".Translate().ToUpper()}: {mapEntity.Location.Translate()}\n{"label_Rank".Translate().ToUpper()}: {ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current.Name.Translate()}";
            }
            if (toggle != null)
            {
                // isOn is set before the listener is added, so the initial value is not written
                // back into the entity.
                toggle.isOn = mapEntity.IsAvailable;
                toggle.onValueChanged.AddListener(OnValueChanged);
            }
        }

        private void OnValueChanged(bool value)
        {
            mapEntity.IsAvailable = value;
        }

        public void Move(int index)
        {

        }
    }

}
