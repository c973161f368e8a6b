using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CyreLor {
    /// <summary>
    /// Keeps quests in one serialized list per concrete type so Unity can serialize each of them.
    /// Items flattens these lists into one.
    /// </summary>
    [System.Serializable]
	public class ReferenceQuests:ReferenceCollection {
	    [SerializeField]
	    private List<ReferenceQuestUnit> itemsUnit;
	    [SerializeField]
	    private List<ReferenceQuestRating> itemsRating;
	    [SerializeField]
	    private List<ReferenceQuestAds> itemsAds;
	    [SerializeField]
	    private List<ReferenceQuestMerge> itemsMerge;
	    [SerializeField]
	    private List<ReferenceQuestLong> itemsLong;
	    [SerializeField]
	    private List<ReferenceQuestRank> itemsRank;

        /// <summary>
        /// Builds a new list on every access, in this order: ads, merge, rating, unit, long, rank.
        /// Null lists are skipped.
        /// </summary>
        public override List<IReference> Items {
            get {
	            List<IReference> list = new List<IReference>();
                if (itemsAds!=null) {
	                list.AddRange(itemsAds.ToArray());
                }
                if (itemsMerge != null) {
	                list.AddRange(itemsMerge.ToArray());
                }
                if (itemsRating != null) {
	                list.AddRange(itemsRating.ToArray());
                }
                if (itemsUnit != null) {
	                list.AddRange(itemsUnit.ToArray());
                }
                if (itemsLong != null) {
	                list.AddRange(itemsLong.ToArray());
                }
                if (itemsRank != null) {
	                list.AddRange(itemsRank.ToArray());
                }
                return list;            
            }
        }
		#region signals
		/// <summary>
		/// Empties every list and refills them from the given items, routed by QuestType. Items
		/// with an unknown type are dropped. All six lists must be non-null here.
		/// </summary>
		public override void Save(List<IReference> list) {
            itemsUnit.Clear();
            itemsAds.Clear();
            itemsMerge.Clear();
            itemsRating.Clear();
            itemsLong.Clear();
            itemsRank.Clear();
            foreach (ReferenceQuest item in list) {
                switch (item.QuestType) {
                    case "quest.unit":
                        itemsUnit.Add(item as ReferenceQuestUnit);
                        break;
                    case "quest.ads":
                        itemsAds.Add(item as ReferenceQuestAds);
                        break;
                    case "quest.merge":
                        itemsMerge.Add(item as ReferenceQuestMerge);
                        break;
                    case "quest.rating":
                        itemsRating.Add(item as ReferenceQuestRating);
                        break;
                    case "quest.long":
                        itemsLong.Add(item as ReferenceQuestLong);
                        break;
                    case "quest.rank":
                        itemsRank.Add(item as ReferenceQuestRank);
                        break;
                }            
            }
		}
		#endregion | signals |
		#region serialize
		/// <summary>
		/// questType selects the concrete class, and an unknown type returns null. The dictionary
		/// must contain "id", because the log line reads it.
		/// </summary>
		public override IReference CreateItem(Dictionary<string, object> dictionary) {
            Debug.Log("Create quest: " + dictionary["id"]);
            switch (dictionary.Extract<string>("questType"))
            {
                case "quest.unit":
                    return new ReferenceQuestUnit(dictionary);
                case "quest.ads":
                    return new ReferenceQuestAds(dictionary);
                case "quest.merge":
                    return new ReferenceQuestMerge(dictionary);
                case "quest.rating":
                    return new ReferenceQuestRating(dictionary);
                case "quest.long":
                    return new ReferenceQuestLong(dictionary);
                case "quest.rank":
                    return new ReferenceQuestRank(dictionary);
                default:
                    return null;
            }

		}
          /// <summary>
          /// Clones the last unit quest, or the last item of any type when there are no unit
          /// quests, so at least one item must exist. The index grows by 3 per unit quest. With 1
          /// unit quest the index is 7, giving "quests.unit007" and "units.ship007". With 2 unit
          /// quests it is 10, giving "quests.unit010".
          /// </summary>
          public override Dictionary<string, object> NewItem() {
                      var dictionary = (itemsUnit.Count > 0 ? (IReference)itemsUnit[itemsUnit.Count - 1] : Items[Items.Count - 1]).Serialize();
                      var index = ((itemsUnit.Count + 1) * 3) + 1;
                      var id = index >= 10 ? index.ToString() : "0" + index;
                      dictionary["id"] = "quests.unit0" + id;
                      dictionary["unitId"] = "units.ship0" + id;
                      dictionary["name"] = dictionary["id"] + ".name"; 
                      return dictionary;
                  }
		#endregion | serialize |
	}	
}
