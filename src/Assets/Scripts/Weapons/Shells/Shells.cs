/*
 * Holds the shell prefabs and is found in the scene through a cached FindObjectOfType lookup. It
 * listens to StaticType.Master for ShellRequest messages and spawns the prefab with the requested
 * id. It then attaches the Shell logic that matches the prefab's ShellType and stamps team and
 * performer onto the new ShellBehavior.
 */
namespace CyreLor.WEAPONS
{
	using UnityEngine;

	public class Shells : ResourcesContainer, ISubscriber
	{
		private static Shells instance;

		[SerializeField] private ShellResource[] shells = null;

		public static Shells Instance { get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<Shells>();
				}
				return instance;
			} }

		private void Start()
		{
			StaticType.Master.AddSubscriber(this);
		}

		private void OnDestroy()
		{
			StaticType.Master.RemoveSubscriber(this);
		}

		protected override IResource[] GetResources()
		{
			// Supplies the prefab list that the base container instantiates by id.
			return shells;
		}

		public string Description { get { return name; } set { name = value; } }

		public void Reaction(Message type, params object[] parameters)
		{
			// The three int reads map in order to id, performerId and team, and the two Vector3
			// reads map to position and point.
			if(type == Message.ShellRequest)
			{
				//int id, int performerId, Vector3 position, Quaternion rotation, 
				//Transform target, Vector3 point, Vector3[] trajectory, Settings settings, int team
				Create(
					parameters.Get<int>(0),
					parameters.Get<int>(1),
					parameters.Get<Vector3>(0),
					parameters.Get<Quaternion>(0),
					parameters.Get<Transform>(0),
					parameters.Get<Vector3>(1),
					parameters.Get<Vector3[]>(0),
					parameters.Get<Settings>(0),
					parameters.Get<int>(2)
					);
			}
		}

		private Shell Create(ShellType type, Rigidbody rigidbody, Transform target, Vector3 point, 
			Vector3[] trajectory, Settings settings)
		{
			Shell shell = null;

			// type must be Missile, Grenade or PhysicsGrenade; any other value leaves shell null
			// when Init is called.
			switch (type)
			{
				case ShellType.Missile: shell = new Missile(); break;
				case ShellType.Grenade: shell = new Grenade(); break;
				case ShellType.PhysicsGrenade: shell = new PhysicsGrenade(); break;
			}
			shell.Init(rigidbody, target, point, trajectory, settings);
			return shell;
		}

		public ShellBehavior Create(int id, int performerId, Vector3 position,
			Quaternion rotation, Transform target, Vector3 point, Vector3[] trajectory, Settings settings, int team)
		{
			var go = Instantiate(id, position, rotation);

			// Logs and returns null when Instantiate yields nothing for this id.
			if (go == null) { ColoredDebug.Log("Shell [" + id + "] does not exist!", null, "red"); return null; }
			ColoredDebug.Log("Shell [" + id + "] exists!", null, "green");
			var shellBehavior = go.GetComponent<ShellBehavior>();
			// The prefab must carry a ShellBehavior; its Init starts the lifetime timer.
			shellBehavior.Init(settings, Create(shellBehavior.Type, shellBehavior.Rig, target, point, trajectory, settings));
			shellBehavior.Team = team;
			shellBehavior.PerformerId = performerId;
			return shellBehavior;
		}
	}
}
