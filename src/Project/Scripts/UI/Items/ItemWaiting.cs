/*
 * A placeholder list item whose Initialize and Move do nothing, so only DestroySelf and ID have
 * any effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemWaiting : UIBase, IUIItem
    {
        public int ID { get; set; }
        public UIItemType ItemType { get { return UIItemType.ItemWaiting; } }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            
        }

        public void Move(int index)
        {
            
        }
    }
}
