using UnityEngine;

namespace CyreLor {
	/// <summary>
	/// Registered under StaticType.ReferencesContainer and holds one serialized reference
	/// collection per basic ReferenceType.
	/// </summary>
	public class ReferencesContainerBase : StaticBehaviour, IReferencesContainer {
		#region variables
		#region serialized
		[SerializeField]
		private ReferenceResources resources;
		[SerializeField]
		private ReferenceStrings strings;
		[SerializeField]
		private ReferencePurchases purchases;
		[SerializeField]
		private ReferenceBools bools;
		[SerializeField]
		private ReferenceLongs longs;
		#endregion | serialized |
		#endregion | variables |
		#region interface
		public override StaticType StaticType {
			get {
				return StaticType.ReferencesContainer;
			}
		}
		#endregion | interface |
		#region methods
		/// <summary>
		/// Returns the collection for the given type as T. The result is null when the type has no
		/// collection here, or when that collection is not a T, because of the "as" cast.
		/// </summary>
		public virtual T GetRefs<T>(ReferenceType type) where T : ReferenceCollection {
			switch (type) {
				case ReferenceType.Resources: return resources as T;
				case ReferenceType.Strings: return strings as T;
				case ReferenceType.Purchases: return purchases as T;
				case ReferenceType.Bools: return bools as T;
				case ReferenceType.Longs: return longs as T;
				default:
					return null;
			}
		}
		#endregion | methods |
	}	
}
