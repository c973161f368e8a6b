/*
 * Builds one customization slot item per slot received in ItemsInited and offers a button that
 * randomizes every slot. Init wires the button and subscribes the skin selector to StaticType.UI.
 * The item list is kept parallel to the slot list, so index i of each refers to the same slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowEquipment : Window
    {
        [SerializeField] private Transform content = null;
        [SerializeField] private Button randomButton = null;
        [SerializeField] private SkinSelector skinSelector = null;
        private List<ICustomizationSlot> slots;
        private List<IItemCustomizationSlot> items;

        public void OnRandomClick()
        {
            // Before the first ItemsInited, or when content is missing, there are no slots and the
            // click does nothing.
            if (slots == null)
                return;

            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].Randomize();
                // Relies on items[i] having been created from slots[i], which holds because both
                // lists are filled by the same loop.
                items[i].UpdateInfo();
            }
        }

        protected override void Init()
        {
            base.Init();

            if(randomButton != null)
                randomButton.onClick.AddListener(OnRandomClick);

            if(skinSelector != null)
            {
                StaticType.UI.AddSubscriber(skinSelector);
                Debug.Log("Add Skin Selector");
            }
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.ItemsInited)
            {
                // Without a content parent the message is ignored entirely, including the slot
                // list, so randomizing stays disabled.
                if (content == null)
                    return;

                slots = parameters.Get<List<ICustomizationSlot>>(0);
                // Old items are destroyed and the list is reused, so only the latest slot set is
                // shown.
                if (items != null)
                {
                    for (int i = 0; i < items.Count; i++)
                        items[i].DestroySelf();
                    items.Clear();
                }
                else
                {
                    items = new List<IItemCustomizationSlot>();
                }

                for (int i = 0; i < slots.Count; i++)
                {
                    items.Add(ExtensionMethods.Create<IItemCustomizationSlot>(UIItemType.ItemCustomizationSlot, content, slots[i]));
                }
            }
        }
    }
}
