/*
 * Draws a scrolling laser line that is shown while Fire1 is held and hidden on release, as
 * reported by the assigned WeaponBehavior.
 */
namespace CyreLor.WEAPONS
{
	using UnityEngine;

	public class Beam : MonoBehaviour, ISubscriber
	{
		[SerializeField] private LayerMask mask = 0;
		[SerializeField] private LineRenderer line;
		[SerializeField] private WeaponBehavior weaponBehavior;
		[SerializeField] private Transform transform;
		[SerializeField] private Transform impact;

		private Material material;
		private Vector2 offset;
		private RaycastHit hit;
		private Vector3 position;
		private float speed = 6.0f;

		public string Description { get { return name; } set { name = value; } }

		public void Reaction(Message type, params object[] parameters)
		{
			if(type == Message.Button)
			{
				var buttonKey = parameters.Get<ButtonKey>(0);
				if(buttonKey == ButtonKey.Fire1)
				{
					var buttonMode = parameters.Get<ButtonMode>(0);
					if (buttonMode != ButtonMode.Up)
					{
						Enable(true);
					}
					else
					{
						Enable(false);
					}
				}
			}
		}

		private void Start()
		{
			material = line.material;
			if(weaponBehavior != null)
			{
				weaponBehavior.AddSubscriber(this);
			}
			// Deactivating the whole GameObject stops Update, so raycasting runs only while the
			// beam is visible.
			Enable(false);
		}

		private void Update()
		{
			offset.x += speed * Time.deltaTime;
			material.SetTextureOffset("_MainTex", offset);
			Raycast();
		}

		private void Raycast()
		{
			// Casts up to 50 units along forward, filtered by mask. The line's second point
			// becomes (0, 0, hit distance), or (0, 0, 50) on a miss, and the impact marker follows
			// it.
			if(Physics.Raycast(transform.position, transform.forward, out hit, 50, mask))
			{
				position.z = hit.distance;
			}
			else
			{
				position.z = 50;
			}
			line.SetPosition(1, position);
			if(impact != null)
			{
				impact.localPosition = position;
			}
		}

		private void Enable(bool value)
		{
			gameObject.SetActive(value);
		}
	}
}
