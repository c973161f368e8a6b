/*
 * Customization keeps a skin index and a list of equipment slots. In Start it subscribes to the UI
 * singleton and restores the saved skin. It answers InitSlots by loading every slot from the
 * profile and handing the slots to the UI, and NextSkin by stepping the skin with wrap-around.
 * Each CustomizationSlot tracks the index of its shown item and writes it to the profile on every
 * change. CustomizationItem just shows or hides its own GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CyreLor.Customization
{
    /// <summary>
    /// The look of the hero in the hangar: its equipment slots and its skin, chosen and saved
    /// </summary>
    public class Customization : MonoBehaviour, ISubscriber
    {
        [SerializeField] private List<CustomizationSlot> slots = new List<CustomizationSlot>();
        [SerializeField] private List<Texture2D> skins = new List<Texture2D>();

        private int skin;

        public string Description { get { return "[Customization] " + name; } set { name = value; } }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.InitSlots:
                    // Slots are loaded before the UI gets them, so the UI reads each slot's
                    // current item as stored in the profile.
                    foreach (CustomizationSlot slot in slots)
                        slot.Load();
                    StaticType.UI.Reaction(Message.ItemsInited, slots.ConvertAll<ICustomizationSlot>(slot => slot));
                    break;
                case Message.NextSkin:
                    // Adding Count keeps the index non-negative when stepping back. With 3 skins
                    // at index 0 and step -1: (0 - 1 + 3) % 3 = 2.
                    SetSkin((skin + parameters.Get<int>(0) + skins.Count) % skins.Count);
                    break;
            }
        }

        private void SetSkin(int index)
        {
            skin = index;
            // The index is saved before it is applied. The texture goes to every child renderer,
            // inactive ones included, so hidden items also match the skin.
            SaveKey.Skin.Set(index);
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
                renderer.material.mainTexture = skins[index];
            StaticType.UI.Reaction(Message.SkinSet, skins[index]);
        }

        private void Start()
        {
            StaticType.UI.AddSubscriber(this);
            // Clamping keeps a saved index inside the list when there are fewer skins now, e.g.
            // saved 7 with 4 skins gives 3. With no skins, nothing is set.
            if (skins.Count > 0)
                SetSkin(Mathf.Clamp(SaveKey.Skin.Get(0), 0, skins.Count - 1));
        }

        private void OnDestroy()
        {
            // Balances the subscription made in Start, so the UI stops calling a destroyed object.
            StaticType.UI.RemoveSubscriber(this);
        }
    }

    [Serializable]
    public class CustomizationSlot : ICustomizationSlot
    {
        [SerializeField] private CustomizeType parameter;
        [SerializeField] private List<CustomizationItem> items = new List<CustomizationItem>();

        private int current;

        /// <summary>
        /// Null for an empty slot, so callers must handle no item.
        /// </summary>
        public ICustomizationItem CurrentItem => items.Count > 0 ? items[current] : null;
        public CustomizeType Parameter => parameter;
        public List<ICustomizationItem> Items => items.ConvertAll<ICustomizationItem>(item => item);

        public void Next(int direction)
        {
            // Wraps in both directions: with 4 items at index 3, Next(1) gives (3 + 1 + 4) % 4 =
            // 0.
            Set((current + direction + items.Count) % items.Count);
        }

        public void Randomize()
        {
            // The integer Random.Range excludes its upper bound, so the result is a valid index
            // from 0 to Count - 1.
            Set(Random.Range(0, items.Count));
        }

        public void Load()
        {
            // The stored id is clamped into the current item range before use, so a stale profile
            // value still selects an existing item.
            Set(Mathf.Clamp(StaticType.Profile.Instance<IProfile>().GetItemIdInSlot(parameter), 0, items.Count - 1));
        }

        private void Set(int index)
        {
            current = index;
            // Exactly one item stays active: the one at the chosen index.
            for (int i = 0; i < items.Count; i++)
                items[i].Activate(i == index);
            // Every change, including Load and Randomize, writes the index back to the profile.
            StaticType.Profile.Instance<IProfile>().SetItemIdToSlot(parameter, index);
        }
    }

    public class CustomizationItem : MonoBehaviour, ICustomizationItem
    {
        public string Name => name;

        public void Activate(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
