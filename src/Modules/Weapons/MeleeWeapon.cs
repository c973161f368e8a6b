/*
 * Melee attack that, after the base Perform step, finds colliders on the masked layers within the
 * Scope setting's current radius around Point, raises a Hit event for each, and hands each to its
 * registered ICollider handler.
 */
using UnityEngine;

namespace CyreLor.WEAPONS {
	public class MeleeWeapon : WeaponLogic {
		public override void Perform() {
			base.Perform();

			Debug.Log("Use Melee weapon");
			Vector3 hitPoint = this.Point.position;

			Collider[] cols = Physics.OverlapSphere(hitPoint, this.settings[SettingName.Scope].current, this.mask);
			for (int k = 0; k < cols.Length; ++k) {
				Collider col = cols[k];

				// The direction passed is from the hit point to the collider's origin, not a
				// surface normal.
				this.Event(Message.Hit, this.hit, col.sharedMaterial, hitPoint, col.transform.position - hitPoint);

				ICollider ic = StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(col);
				// Colliders with no registered ICollider still get the Hit event but no further
				// processing.
				if (ic != null) {
					ic.Process(this.PerformerId, col, this.settings, col.transform.position, this.Team);
				}
			}
		}
	}
}
