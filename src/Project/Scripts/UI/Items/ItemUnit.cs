/*
 * A card for a unit in a horizontal list. Initialize takes an int index and two strings: a
 * translation key for the title and a sprite name loaded from the Units texture folder. It then
 * places the card by index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemUnit : UIBase, IUIItem
    {
        [SerializeField] int id;
        [SerializeField] Text title;
        [SerializeField] Image icon;
        public UIItemType ItemType { get { return UIItemType.ItemUnit; } }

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

        public void Initialize(object[] parameters)
        {
            Init(parameters.Get<int>(0), parameters.Get<string>(0), parameters.Get<string>(1));
        }

        public void Move(int index)
        {
            var v = Vector3.zero;
            // Width plus a 12-unit gap: with Width 80, index 1 sits at x = 92.
            v.x = index * (Width + 12); //count horizontally
            rectTransform.anchoredPosition = v;
        }
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        void Init(int index, string name, string sprite)
        {
            Move(index);
            title.text = name.Translate();
            icon.sprite = ResourcesLoader.Load<Sprite>("Textures/Units/" + sprite);
        }
    }
}
