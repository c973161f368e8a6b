/*
 * Runs on a spawned shell. It forwards physics steps to its Shell logic and explodes the shell on
 * a non-friendly trigger contact or when its lifetime runs out. An explosion plays the vfxId
 * effect and hands performer, team, position, hit collider and settings to the explosion system
 * before destroying the object.
 */
namespace CyreLor.WEAPONS
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class ShellBehavior : MonoBehaviour, ITeam
	{
		[SerializeField] private ShellType type;
		[SerializeField] private Rigidbody rigidbody;
		[SerializeField] private int vfxId;

		private Settings settings;
		private Shell shell;
		private Vector3 point = Vector3.zero;
		private int team;

		public int PerformerId { get; set; }

		public int Team { get { return team; } set { team = value; } }

		public ShellType Type { get { return type; } }
		public Rigidbody Rig { get { return rigidbody; } }

		public void Init(Settings settings, Shell shell)
		{
			this.settings = settings;
			this.shell = shell;
			// Lifetime is drawn from the LifeTime setting on each spawn.
			StartCoroutine(LifeTime(settings[SettingName.LifeTime].RandomValue()));
		}

		private IEnumerator LifeTime(float t)
		{
			yield return new WaitForSeconds(t);
			Explosion(PerformerId, null);
		}

		private void FixedUpdate()
		{
			if (shell != null)
				shell.FixedUpdate();
		}

		private void OnTriggerEnter(Collider collider)
		{
			var col = StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(collider);
			if (col != null)
			{
				var team = col.TeamController;
				if (team != null)
				{
					// Colliders registered with a matching team are passed through.
					if (team.Team == this.Team)
						return;
				}
			}
			Explosion(PerformerId, collider);
		}

		private void Explosion(int perofrmerId, Collider collider)
		{
			// Shell is null before Init and after the first explosion, so a shell explodes at most
			// once.
			if (shell == null)
				return;
			StaticType.Effects.Instance<IEffects>().Play(vfxId, transform.position, transform.rotation);
			StaticType.ExplosionSystem.Instance<IExplosionSystem>().Explosion(
				perofrmerId, vfxId ,Team ,transform.position, collider, settings);
			DestroyShell();
		}

		private void DestroyShell()
		{
			shell = null;
			Destroy(gameObject);
		}
	}
}
