/*
 * Hitscan weapon. It casts one ray from the current fire point toward the camera's aim point, with
 * spread added. It reports the first hit within Scope and lets the hit collider's registered
 * handler apply the settings.
 */
using UnityEngine;

namespace CyreLor.WEAPONS {
	public class RayWeapon : WeaponLogic {
		public override void Perform() {
			base.Perform();

			Debug.LogFormat(this.Point, "Use Ray weapon! {0}", this.Point.name);
			RaycastHit hitPoint;

			var aimPoint = StaticType.MainCamera.Instance<IMainCamera>().PointFromCamera;
			Ray ray = new Ray(this.Point.position, aimPoint - this.Point.position);
			// The Dispersion offset is at most 0.05 times the Radius setting. Adding it to the
			// unit direction tilts the ray a little, and Ray normalizes the direction again.
			ray.direction += this.Dispersion;

			if (Physics.Raycast(ray, out hitPoint, settings[SettingName.Scope].current, this.mask)) {
				this.Event(Message.Hit, this.hit, hitPoint.collider.sharedMaterial, hitPoint.point, hitPoint.normal);

				// By this point the Hit message has already gone out, so effects still play even
				// when the damage step is skipped.
				if (!StaticType.CollidersContainer.Exists()) {
					Debug.LogErrorFormat(this.Point, "Please, put 'CollidersContainer' to SystemInstantiator! {0}", this.Point.name);
					return;
				}

				ICollider ic = StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(hitPoint.collider);
				if (ic != null) {
					ic.Process(this.PerformerId, hitPoint.collider, this.settings, hitPoint.point, this.Team);
				}
			}
		}
	}
}
