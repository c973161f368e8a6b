/*
 * Window listing battle maps. Each time it is shown, it destroys the map items it built before and
 * creates one ItemMap under mapsRoot for every map the scene manager returns for MapType.Battle.
 * Hiding the window leaves the items in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    public class WindowMode : Window
    {
        #region InspectorFields

        [SerializeField]
        private Transform mapsRoot;
        #endregion InspectorFields

        private List<IUIItem> items = null;

        #region Properties
        /// <summary>
        /// Creates the list on first access, so the loops below never see null.
        /// </summary>
        private List<IUIItem> Items
        {
            get
            {
                if (items == null) items = new List<IUIItem>();
                return items;
            }
        }
        #endregion

        public string Description
        {
            get { return "[WindowMode] " + name; }
            set { name = value; }
        }

        public override void Show(bool show, params object[] parameters)
        {
            base.Show(show, parameters);

            if (show)
            {
                var battleMaps = StaticType.SceneManager.Instance<ISceneManager>().GetMapsByType(MapType.Battle);
                Debug.LogWarningFormat(this, "'{0}' show: maps: '{1}'", name, battleMaps.Count);

                // Old items are destroyed before Clear, so repeated showings do not pile up
                // duplicate entries.
                for (int i = 0; i < Items.Count; i++)
                {
                    Items[i].DestroySelf();
                }

                Items.Clear();

                for (int i = 0; i < battleMaps.Count; i++)
                {
                    Items.Add(UIItemType.ItemMap.Create(mapsRoot, battleMaps[i]));
                }
            }
        }
    }
}
