/*
 * Editable tip asset created from the Entity/TipItem menu. It holds the id, title, icon,
 * description, type, level, reading time and UI item type used to show a tip. Most fields can be
 * read and set through properties, but the description and item type are read-only. Name returns
 * the asset's own Unity object name, not the title.
 */
using UnityEngine;

namespace CyreLor.UI
{
    [CreateAssetMenu(menuName = "Entity/TipItem")]
    public class TipEntity : ScriptableObject, ITipEntity, IEntity
    {
        /// <summary>
        /// Defaults to -1 until an id is set.
        /// </summary>
        [SerializeField] private int id = -1;
        [SerializeField] private string title = "";
        /// <summary>
        /// Reading time for the tip, 5 by default.
        /// </summary>
        [SerializeField] private float timeToReading = 5;
        [SerializeField] private string icon = "";
        [SerializeField] private string description = "";
        /// <summary>
        /// Defaults to None until a type is chosen.
        /// </summary>
        [SerializeField] private TipType type = TipType.None;
        [SerializeField] private int level = 0;
        /// <summary>
        /// Sets which UI item type displays this tip, ItemTip by default.
        /// </summary>
        [SerializeField] private UIItemType itemType = UIItemType.ItemTip;

        public float TimeToReading 
        {
            get
            {
                return timeToReading;
            }

            set
            {
                timeToReading = value;
            }
        }

        public int Level 
        {
            get
            {
                return level;
            }

            set
            {
                level = value;
            }
        }

        public int ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public TipType Type 
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }

        public string Icon
        {
            get
            {
                return icon;
            }

            set
            {
                icon = value;
            }
        }

        /// <summary>
        /// The Unity object name of the asset, separate from Title.
        /// </summary>
        public string Name => name;

        public string Description => description;

        public UIItemType ItemType => itemType;
    }
}
