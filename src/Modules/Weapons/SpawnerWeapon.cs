/*
 * Places a turret. Prepare starts a per-frame coroutine that raycasts forward from the fire point
 * and moves a hologram to the hit point, creating the hologram on the first hit. Perform stops
 * that coroutine, hides the hologram and instantiates a turret at the hologram's pose. Prepare
 * must therefore run, and hit something, before Perform can spawn anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.WEAPONS {
	public class SpawnerWeapon : WeaponLogic {
		private Transform turretHologram = null;
		private Transform turretWeapon = null;

		public override void Prepare() {
			// The coroutine is registered under this object, which lets Perform stop it by the
			// same key.
			ColoredDebug.Log("[Prepare SpawnerWeapon!]", null, RichColor.Orange);
			(StaticType.Coroutines.Instance<ICoroutines>()).StartStaticCoroutine(this, this.TargettingCoroutine());

			if (this.turretHologram != null) {
				this.turretHologram.gameObject.SetActive(true);
			}

			base.Prepare();
		}
		
		public override void Perform() {
			ColoredDebug.Log("[Perform SpawnerWeapon!]", null, RichColor.Orange);
			(StaticType.Coroutines.Instance<ICoroutines>()).StopStaticCoroutine(this);

			if (this.turretHologram != null) {
				this.turretHologram.gameObject.SetActive(false);
			}

			// The hologram exists only if a targeting raycast has hit at least once, so without a
			// hit no turret is placed.
			if (this.turretHologram != null) {
				this.turretWeapon = GameObject.Instantiate(Resources.Load<Transform>("Units/TurretWeapon"));
				this.turretWeapon.position = this.turretHologram.position;
				this.turretWeapon.rotation = this.turretHologram.rotation;
			}
			// The base call comes last here. The fire point advances only after the turret has
			// been placed.
			base.Perform();
		}

		private IEnumerator TargettingCoroutine() {
			while (true) {
				Ray ray = new Ray(this.Point.position, this.Point.forward);
				if (Physics.Raycast(ray, out RaycastHit hitPoint, this.settings[SettingName.Scope].current, this.mask)) {
					if (this.turretHologram == null) {
						this.turretHologram = GameObject.Instantiate(Resources.Load<Transform>("Units/TurretHologram"));
					}
					this.turretHologram.position = hitPoint.point;
					this.turretHologram.rotation = this.Point.rotation;
					// Only the yaw of the fire point is kept, so the hologram stands upright even
					// when aiming up or down.
					this.turretHologram.eulerAngles = new Vector3(0, this.turretHologram.eulerAngles.y, 0);
				}

				// The loop never ends by itself. It runs once per frame until Perform stops it.
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
