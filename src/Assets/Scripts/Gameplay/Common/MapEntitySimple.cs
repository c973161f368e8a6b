/*
 * Minimal map entry built from a scene path alone: it always reports a battle map of type Battle
 * and item type ItemMap, while IsAvailable starts false and ID, names, icons and themes keep their
 * defaults.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{ 
    public class MapEntitySimple : IMapEntity
    {
        public bool IsAvailable { get; set; }
        public bool IsBattle { get { return true; } }
        public string Path { get; private set; }
        public string Location { get; private set; }
        public List<MapTheme> Themes { get; private set; } 
        public MapType MapType { get { return MapType.Battle; } }
        public Sprite IconSprite { get; private set; }
        public Sprite PictureSprite { get; private set; } 

        public int ID { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Icon { get; private set; }
        public UIItemType ItemType { get { return UIItemType.ItemMap; } }


        /// <summary>
        /// Only Path is set; the warning logs each fallback entry created.
        /// </summary>
        public MapEntitySimple(string path)
        {
            Path = path;
            Debug.LogWarningFormat("Create map: {0}", path);
        } 
    }
}
