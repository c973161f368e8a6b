/*
 * A battle message feed. A BattleMessageRequest carries performer, victim, action and sprite
 * strings plus a team int and a headshot flag. Each message becomes an ItemBattleChat at the top
 * of the list, and older entries shift down one slot. The list is trimmed to maxItems, and each
 * entry is removed after lifeTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    public class PanelBattleChat : UIBase, ISubscriber
    {
        [SerializeField] Transform root;
        /// <summary>
        /// Feed length cap and per-entry lifetime in seconds.
        /// </summary>
        [SerializeField] int maxItems = 4;
        [SerializeField] float lifeTime = 6;

        List<IUIItem> items;

        public string Description { get { return "[CapturingPanel] " + name; } set { this.name = value; } }

        public void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.BattleMessageRequest)
            {
                var performer = parameters.Get<string>(0);
                var victim = parameters.Get<string>(1);
                var action = parameters.Get<string>(2);
                var sprite = parameters.Get<string>(3);
                var team = parameters.Get<int>(0);
                var headshot = parameters.Get<bool>(0);

                Debug.LogFormat("Add message: {0}; {1}", performer, action);
                AddNewItem(performer, victim, action, team, headshot, sprite);
            }
        }

        void Start()
        {
            // Without an assigned root, entries are created under the panel itself.
            if (root == null) root = transform;
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }
        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
        void AddNewItem(string performer, string victim, string action, int team, bool headshot, string sprite)
        {
            // The list is created on the first message.
            if (items == null) items = new List<IUIItem>();

            // The sprite parameter is a resource path, loaded for each message.
            AddNewItem(UIItemType.ItemBattleChat.Create(root, performer, victim, action, team, ResourcesLoader.Load<Sprite>(sprite), headshot));
        }
        void AddNewItem(IUIItem item)
        {
            Debug.Log(name + " AddNewItem! ", this);

            // Existing entries move one slot down before the new one takes slot 0, so the newest
            // is on top.
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Move(i + 1);
            }

            items.Insert(0, item);

            // With maxItems 4, a fifth message shifts four entries to slots 1 to 4 and inserts the
            // new one. It then destroys the entry now at index 4, the oldest.
            if (items.Count > maxItems)
            {
                items[items.Count - 1].DestroySelf();
                items.RemoveAt(items.Count - 1);
            }

            StartCoroutine(LifeTime(lifeTime, item));
        }
        IEnumerator LifeTime(float t, IUIItem ibc)
        {
            yield return new WaitForSeconds(t);

            // The entry may already have been trimmed as the oldest, so it is destroyed here only
            // if the list still holds it. Remaining entries are not moved up.
            if (ibc != null && items.Contains(ibc))
            {
                items.Remove(ibc);
                ibc.DestroySelf();
            }
        }
    }
}
