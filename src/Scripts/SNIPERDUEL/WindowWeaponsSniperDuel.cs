/*
 * Weapon list window that rebuilds its items on every show. The weapon data is looked up once in
 * Awake. Each show destroys the previous items and creates one toggle item per weapon, all in one
 * toggle group.
 */
using CyreLor.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.SNIPERDUEL
{
    public class WindowWeaponsSniperDuel : UI.Window
    {
        [SerializeField] private RectTransform root;
        [SerializeField] private ToggleGroup toggleGroup;

        private DataWeapons dataWeapons;

        /// <summary>
        /// Items from the last show. The list is created on the first show and cleared on each
        /// later one.
        /// </summary>
        private List<IUIItem> items;

        protected override void Awake()
        {
            base.Awake();
            dataWeapons = ExtensionsBase.GetDatas<DataWeapons>(ReferenceType.Weapons);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            if (items != null)
            {
                // The old items are destroyed first, so shows don't pile up duplicates and the
                // list reflects the current weapon data.
                foreach (var item in items)
                {
                    item.DestroySelf();
                }
                items.Clear();
            }
            else
            {
                items = new List<IUIItem>();
            }

            foreach (var item in dataWeapons.Items)
            {
                // Each weapon item joins the shared toggle group so only one weapon can be
                // selected at a time.
                items.Add(ExtensionMethods.Create(UIItemType.ItemWeaponShop, root, item, toggleGroup));
            }
        }
    }
}
