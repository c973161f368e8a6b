/*
 * Declares the reference types for rooms, departments and upgrades, plus a collection class for
 * each. Each collection exposes its stored list as IReference items and builds one new element
 * from a dictionary in CreateItem. ReferenceRoom, ReferenceDepartment and ReferenceUpgrade read
 * nothing beyond the Reference base. Only ReferenceUpgrade adds something on Serialize, writing
 * its settings under a "settings" key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class ReferenceRoom : Reference 
	{
		public ReferenceRoom (Dictionary<string, object> dictionary) : base (dictionary)
		{
		}
		public override Dictionary <string, object> Serialize ()
		{
			return base.Serialize (); 
		}
		public override void Deserealize (Dictionary <string, object> dictionary)
		{
			base.Deserealize (dictionary);
		}
	}
	[Serializable]
	public class ReferenceRooms : ReferenceCollection
	{
		[SerializeField]
		private List<ReferenceRoom> items;
		public override List<IReference> Items
		{
			get
			{
				// Items converts the Unity-serialized list of rooms to IReference, and CreateItem
				// builds the matching ReferenceRoom from one dictionary.
				return items.Convert<ReferenceRoom> ();
			}
		}
		public override IReference CreateItem (Dictionary<string, object> dictionary)
		{
			return new ReferenceRoom (dictionary);
		}
	}
	[Serializable]
	public class ReferenceDepartments : ReferenceCollection
	{
		[SerializeField]
		private List<ReferenceDepartment> items;
		public override List<IReference> Items
		{
			get
			{
				return items.Convert<ReferenceDepartment> ();
			}
		}
		public override IReference CreateItem (Dictionary<string, object> dictionary)
		{
			return new ReferenceDepartment (dictionary);
		}
	}
	[Serializable]
	public class ReferenceDepartment : Reference 
	{
		[SerializeField]
		private DepartmentType departmentType;
		[SerializeField]
		private Settings settings;
		[SerializeField]
		private ReferenceUpgrades upgrades;
		/// <summary>
		/// Deserealize here does not read this field, so its value comes only from Unity's
		/// serialized data and otherwise stays the empty string.
		/// </summary>
		[SerializeField]
		private string roomReference = "";
		public string RoomReference
		{
			get
			{
				return roomReference;
			}
		}
		public ReferenceDepartment (Dictionary<string, object> dictionary) : base (dictionary)
		{
		}
		public override Dictionary <string, object> Serialize ()
		{
			return base.Serialize (); ;
		}
		public override void Deserealize (Dictionary <string, object> dictionary)
		{
			base.Deserealize (dictionary);
		}
	}
	[Serializable]
	public class ReferenceUpgrades : ReferenceCollection
	{
		[SerializeField]
		private List<ReferenceUpgrade> items;
		public override List<IReference> Items
		{
			get
			{
				return items.Convert<ReferenceUpgrade> ();
			}
		}
		public override IReference CreateItem (Dictionary<string, object> dictionary)
		{
			return new ReferenceUpgrade (dictionary);
		}
	}
	[Serializable]
	public class ReferenceUpgrade : Reference 
	{
		[SerializeField]
		private Settings settings;
		public ReferenceUpgrade (Dictionary<string, object> dictionary) : base (dictionary)
		{
		}
		public override Dictionary <string, object> Serialize ()
		{
			Dictionary <string, object> result = base.Serialize ();
			// A missing settings object is replaced by a new empty Settings before serializing. As
			// a result the output always has a "settings" entry, and the field stays non-null
			// afterwards.
			if (settings == null)
			{
				settings = new Settings ();
			}
			result ["settings"] = settings.Serialize ();
			return result;
		}
		public override void Deserealize (Dictionary <string, object> dictionary)
		{
			base.Deserealize (dictionary);
		}
	}
}
