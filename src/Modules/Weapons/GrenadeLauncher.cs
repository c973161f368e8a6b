/*
 * Grenade version of the weapon logic. Prepare computes a 12-point ballistic path from the fire
 * point to the aiming point and broadcasts it. Perform advances the fire point and requests a
 * shell that carries that path.
 */
using UnityEngine;

namespace CyreLor.WEAPONS {
	public class GrenadeLauncher : WeaponLogic {
		Vector3[] trajectory = new Vector3[12];

		public override void Prepare() {
			base.Prepare();

			// The returned array replaces the field. Perform therefore sends whatever path the
			// last Prepare produced.
			trajectory = BallisticAiming.GetBallisticTarget(Point.position, Point.forward, Point.position, AimingPoint, Vector3.Distance(Point.position, AimingPoint), 70, -20, 12, this.trajectory);

			Event(Message.WeaponPrepared, new object[] { trajectory });
		}

		public override void Perform() {
			base.Perform();

			Debug.Log("Perform Grenade Launcher");

			this.Event(Message.ShellRequest, this.shellId, this.PerformerId, this.Point.position, this.Point.rotation, this.target, this.AimingPoint, settings, this.Team, trajectory);
		}
	}
}
