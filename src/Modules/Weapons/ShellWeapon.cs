/*
 * Perform advances the fire point and asks shell subscribers to spawn a projectile from that
 * point's pose.
 */
using UnityEngine;

namespace CyreLor.WEAPONS {
	public class ShellWeapon : WeaponLogic {
		public override void Perform() {
			base.Perform();

			this.Event(Message.ShellRequest, this.shellId, this.PerformerId, this.Point.position, this.Point.rotation, this.target, this.AimingPoint, settings, this.Team);
		}
	}
}
