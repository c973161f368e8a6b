namespace CyreLor.WEAPONS
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// A shell's blast: what it hit and every collidable object within the shell's radius takes its damage
	/// </summary>
	public class ExplosionSystem : StaticBehaviour, IExplosionSystem
	{
		[SerializeField] private LayerMask mask = -1;

		public override StaticType StaticType => StaticType.ExplosionSystem;

		public void Explosion(params object[] parameters)
		{
			//int performerId, int vfxId, int team, Vector3 point, Collider collider, Settings settings
			int performerId = parameters.Get<int>(0);
			int team = parameters.Get<int>(2);
			Vector3 point = parameters.Get<Vector3>(0);
			Settings settings = parameters.Get<Settings>(0);

			var colliders = new List<Collider>(Physics.OverlapSphere(point, settings[SettingName.Radius].current, mask));
			Collider hit = parameters.Get<Collider>(0);
			if (hit != null && !colliders.Contains(hit))
			{
				colliders.Insert(0, hit);
			}

			var container = StaticType.CollidersContainer.Instance<ICollidersContainer>();
			var processed = new List<ICollider>();
			for (int i = 0; i < colliders.Count; i++)
			{
				ICollider target = container.GetCollider(colliders[i]);
				if (target == null || processed.Contains(target))
					continue;

				processed.Add(target);
				target.Process(performerId, colliders[i], settings, point, team);
			}
		}
	}
}
