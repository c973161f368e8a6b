/*
 * Hero selection window that shows itself when entities are initialized. On each show it loads
 * every Unit asset under Resources "Entities/Units". If dynamic is set it creates a UI item for
 * each unit under root and reinitializes the toggle container. Then it sends InitSlots to its
 * subscribers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowHero : Window
    {
        /// <summary>
        /// When false, units are loaded but no items are created, and only InitSlots is sent.
        /// </summary>
        [SerializeField] private bool dynamic = false;
        [SerializeField] private Transform root = null;
        [SerializeField] private ToggleContainer toggleContainer = null;

        public override string Description { get => "[WindowHero] " + name; set => name = value; }

        public override void Reaction(Message message, params object[] parameters)
        {
            // Shows before the base handling, so the window appears on EntitiesInited whether or
            // not the current page is listed in pages.
            if (message == Message.EntitiesInited)
                Show(true, parameters);

            base.Reaction(message, parameters);
        }

        /// <summary>
        /// Replaces the base AfterShow, so showing this window sends no WindowOpened event and
        /// plays no show sound.
        /// </summary>
        protected override void AfterShow(params object[] parameters)
        {
            Debug.Log("Parameters: " + parameters.Length);
            var units = new List<IUnitEntity>(Resources.LoadAll<Unit>("Entities/Units"));
            if (dynamic && units != null)
                InstantiateAll(units);
            Event(Message.InitSlots);
        }

        private void InstantiateAll(List<IUnitEntity> units)
        {
            Debug.Log("Units: " + units.Count);
            for (int i = 0; i < units.Count; i++)
            {
                // A null entry is logged and skipped, but its index is still used up, so the next
                // unit keeps its original position number.
                if (units[i] == null)
                    Debug.Log("units " + i + " is null");
                else
                    ExtensionMethods.Create(units[i].ItemType, root, i, units[i].Name, units[i].Icon);
            }

            // Runs after all items are created so the container can pick up the new toggles.
            if (toggleContainer != null)
                toggleContainer.ReInit();
        }
    }
}
