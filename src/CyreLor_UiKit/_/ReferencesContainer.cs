using UnityEngine;
using UnityEngine.Events;
using CyreLor;

namespace CyreLor {
	public class ReferencesContainer : ReferencesContainerBase {
		[SerializeField]
		private ReferenceDepartments departments;
		[SerializeField]
		private ReferenceRooms rooms;
		public override void Reaction(Message message, params object[] parameters) {
			base.Reaction(message, parameters);
		}
		/// <summary>
		/// Department and Room are resolved here. Every other type goes to the base switch, so the
		/// base collections still resolve through this subclass.
		/// </summary>
		public override T GetRefs<T>(ReferenceType type) {
			switch (type) {
				case ( ReferenceType.Department ): {
						return departments as T;}
				case ( ReferenceType.Room ): {
						return rooms as T;}
				default:
					return base.GetRefs<T>(type);
			}
		}
	}	
}
