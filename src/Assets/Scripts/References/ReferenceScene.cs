/*
 * A map scene reference: description, picture, location, scene path, themes, availability, battle
 * flag and map type, used through IMapEntity. PictureSprite and IconSprite load their sprite by
 * name through the resources loader on every read. Serialize and Deserealize round-trip most
 * fields, and enum values go through long.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceScene : Reference, IMapEntity
	{
		[SerializeField] private string description = "";
		[SerializeField] private string picture = "";
		[SerializeField] private string location = "iMoscow";
        [SerializeField] private string path = "";
		[SerializeField] private List<MapTheme> themes;
		[SerializeField] private bool isAvailable = true;
		[SerializeField] private bool isBattle;
		[SerializeField] private MapType mapType;

		public string Location { get { return location; } }
		public bool IsAvailable { get { return isAvailable; } set { isAvailable = value; } }
		/// <summary>
		/// ID is not part of the dictionary data, so it has to be assigned at runtime.
		/// </summary>
		public int ID { get; set; }
		public string Description { set { this.description = value; } get { return description; } }
		public Sprite PictureSprite { get { return StaticType.ResourcesLoader.Instance<IResourcesLoader>().Load<Sprite>(picture); } }
		public Sprite IconSprite { get { return StaticType.ResourcesLoader.Instance<IResourcesLoader>().Load<Sprite>(Icon); } }
		public MapType MapType { get { return mapType; } }
		/// <summary>
		/// Every scene reports the map item type, whatever its data.
		/// </summary>
		public UIItemType ItemType { get { return UIItemType.ItemMap; } }
		public string Path { get { return path; } }
		public List<MapTheme> Themes { get { return themes; } }
		public bool IsBattle { get { return isBattle; } }

		#region ---------------------------------------- CONSTRUCTORS ------------------------------------
		public ReferenceScene(Dictionary<string, object> dictionary) : base(dictionary) { }
		public ReferenceScene() { }
		#endregion

		#region -------------------------------------- JSON ----------------------------------
		/// <summary>
		/// Themes are not written here; they are kept only through Unity's serialized field.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			data["description"] = description;
			data["path"] = path;
			data["picture"] = picture;
			data["isBattle"] = isBattle;
			data["mapType"] = (long)mapType;
			data["isAvailable"] = isAvailable;
			data["location"] = location;
			return data;
		}
		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			base.Deserealize(dictionary);
			description = dictionary.Extract<string>("description");
			path = dictionary.Extract<string>("path");
			picture = dictionary.Extract<string>("picture");
			isBattle = dictionary.Extract<bool>("isBattle");
			// The stored number is cast back to MapType, so it must match an existing member's
			// value.
			mapType = (MapType)dictionary.Extract<long>("mapType");
			isAvailable = dictionary.Extract<bool>("isAvailable");
			location = dictionary.Extract<string>("location");
		}
		#endregion
	}
}
