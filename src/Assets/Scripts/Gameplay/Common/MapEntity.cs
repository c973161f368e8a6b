/*
 * Asset created from the Entity/Map menu that exposes its inspector-set fields through IMapEntity.
 * Only IsAvailable can be written, and writing it changes the shared asset, so everything holding
 * that asset sees the change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A map of the game: its scene, its kind and themes, its pictures
    /// </summary>
    [CreateAssetMenu(menuName = "Entity/Map")]
    public class MapEntity : ScriptableObject, IMapEntity
    {
        [SerializeField] private int id = 0;
        [SerializeField] private string title = "";
        [SerializeField] private string description = "";
        [SerializeField] private string icon = "";
        [SerializeField] private string path = "";
        [SerializeField] private string location = "";
        [SerializeField] private bool isAvailable = true;
        [SerializeField] private MapType mapType = MapType.Battle;
        [SerializeField] private List<MapTheme> themes = new List<MapTheme>();
        [SerializeField] private Sprite iconSprite = null;
        [SerializeField] private Sprite pictureSprite = null;

        public int ID => id;
        /// <summary>
        /// Name reads the title field.
        /// </summary>
        public string Name => title;
        public string Description => description;
        public string Icon => icon;
        /// <summary>
        /// Every map reports ItemMap.
        /// </summary>
        public UIItemType ItemType => UIItemType.ItemMap;

        public bool IsAvailable { get => isAvailable; set => isAvailable = value; }
        /// <summary>
        /// True only for MapType.Battle; every other map type gives false.
        /// </summary>
        public bool IsBattle => mapType == MapType.Battle;
        public string Path => path;
        public string Location => location;
        /// <summary>
        /// Returns the serialized list itself, so a caller's changes alter the asset's own list.
        /// </summary>
        public List<MapTheme> Themes => themes;
        public MapType MapType => mapType;
        public Sprite IconSprite => iconSprite;
        public Sprite PictureSprite => pictureSprite;
    }
}
