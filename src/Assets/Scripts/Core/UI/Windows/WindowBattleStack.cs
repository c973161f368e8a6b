/*
 * Shows the player's weapon stack as a row of numbered elements and highlights the current one.
 * The first show builds the row once from the stack controller with full charge. Each
 * StackWeaponTaken message during battle rebuilds it from the supplied stack with each weapon's
 * charge.
 */
using System.Collections.Generic;
using UnityEngine;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowBattleStack : Window
    {
        [SerializeField] private Transform parent = default;
        private List<IItemStackElement> items;
        /// <summary>
        /// Highlighted element; set to the first element whenever the row is rebuilt.
        /// </summary>
        private IItemStackElement currentItem;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            // Messages outside battle are ignored even if this window receives them.
            if (message == Message.StackWeaponTaken && StaticType.SceneManager.Instance<ISceneManager>().InBattle)
            {
                RefreshItems(parameters.Get<List<StackItem>>(0));
                // After a refresh, currentItem is already items[0], so this switch-off and the
                // lookup below end with the first element lit again. If the new stack is empty,
                // currentItem is still the old destroyed element, IndexOf returns -1 and it
                // becomes null.
                if (currentItem != null)
                    currentItem.On(false);
                var id = items.IndexOf(currentItem);
                if(id < items.Count && id >= 0)
                {
                    currentItem = items[id];
                    currentItem.On(true);
                }
                else
                {
                    currentItem = null;
                }
            }
        }

        protected override void Start()
        {
            base.Start();
            // Start's Initialize has normally just hidden the window, so this Show(true) runs
            // AfterShow and builds the row. If hideOnStart is false, onScreen is already true and
            // this call returns early without building anything.
            Show(true);
        }

        /// <summary>
        /// Replaces the base AfterShow entirely, so showing this window sends no WindowOpened event
        /// and plays no show sound.
        /// </summary>
        protected override void AfterShow(params object[] parameters)
        {
            // The row is built on the first show only; later shows reuse the existing elements.
            if (items != null)
                return;

            items = new List<IItemStackElement>();
            var itms = StaticType.StackController.Instance<IStackController>().NormaliseStack();
            for (int a = 0; a < itms.Count; a++)
            {
                var index = a;
                // Each element gets its weapon from the entities container, a one-based position
                // label ("1", "2", ...) and a charge of 1.
                items.Add(Create<IItemStackElement>(UIItemType.ItemStackElement, parent,
                    StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(itms[a].WeaponID),  (index + 1).ToString(), 1f));
            }

            if(items.Count > 0)
            {
                currentItem = items[0];
                currentItem.On(true);
            }
        }

        private void RefreshItems(List<StackItem> stackItems)
        {
            ClearItems();

            items = new List<IItemStackElement>();
            var itms = StackController.NormaliseStack(stackItems);
            for (int a = 0; a < itms.Count; a++)
            {
                var index = a;
                // Unlike the first build, each element here gets its weapon's own charge.
                items.Add(Create<IItemStackElement>(UIItemType.ItemStackElement, parent, 
                    StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(itms[a].WeaponID),  (index + 1).ToString(), itms[a].WeaponCharge));
            }

            if (items.Count > 0)
            {
                currentItem = items[0];
                currentItem.On(true);
            }

            Debug.Log("[WindowBattleStack] refresh elements " + items.Count);
        }

        /// <summary>
        /// Destroys the current elements but leaves them in the list; RefreshItems replaces the
        /// list immediately afterwards.
        /// </summary>
        private void ClearItems()
        {
            if (items == null)
                items = new List<IItemStackElement>();

            for (int i = 0; i < items.Count; i++)
                items[i].DestroySelf();
        }

    }
}
