using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	/// <summary>
	/// Plays particle effects by id and reuses their ParticleSystems from a pool kept per effect
	/// id. A hit is turned into an effect id through the hitEffects table, which is matched on hit
	/// type and physic material. The pool is filled only through PutIntoPool; when a queue is
	/// empty, Play instantiates the resource instead. The component registers itself as the Effects
	/// static in Awake and removes that entry in OnDestroy.
	/// </summary>
	public class Effects : ResourcesContainer, IEffects
	{
		/// <summary>
		/// One row of the hit table: the effect to play for a hit type on a material. A null
		/// material makes the row a fallback for any material.
		/// </summary>
		[Serializable]
		private class HitEffect
		{
			public HitType hit = HitType.None;
			public PhysicMaterial material;
			public int effectId = -1;
		}

		[SerializeField] private FXEffect[] effects;
		[SerializeField] private HitEffect[] hitEffects;

		/// <summary>
		/// Inactive, stopped systems waiting for reuse, one queue per effect id.
		/// </summary>
		private Dictionary<int, Queue<ParticleSystem>> pool = new Dictionary<int, Queue<ParticleSystem>>();
		private List<ISubscriber> subscribers;

		protected override IResource[] GetResources() { return effects; }

		public Transform Container
		{
			get
			{
				// The container falls back to this component's own transform when none is set.
				if (container == null)
				{
					container = transform;
				}
				return container;
			}
		}

		public string Description
		{
			get { return "[Effects] " + name; }
			set { name = value; }
		}

		#region ISender
		public List<ISubscriber> Subscribers
		{
			get
			{
				if (subscribers == null)
				{
					subscribers = new List<ISubscriber>();
				}
				return subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if (Subscribers.Contains(subscriber))
				return;

			Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			Subscribers.Remove(subscriber);
		}

		public void Event(Message message, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(message, parameters);
			}
		}
		#endregion

		public void Reaction(Message message, params object[] parameters)
		{
			if (message == Message.Hit)
			{
				// A Hit message carries the HitType, the PhysicMaterial and then two Vector3
				// values: the point first and the normal second.
				Play(parameters.Get<HitType>(0), parameters.Get<PhysicMaterial>(0), parameters.Get<Vector3>(0), parameters.Get<Vector3>(1));
			}
		}

		#region IStatic
		public bool IsEmpty
		{
			get
			{
				return false;
			}
		}

		public StaticType StaticType
		{
			get
			{
				return StaticType.Effects;
			}
		}

		public void SaveInstance()
		{
			StaticContainer.Set(StaticType, this);
		}

		public void DeleteInstance() { StaticContainer.Set(StaticType, null); }
		#endregion

		public Transform Play(int id, Vector3 position, Quaternion rotation)
		{
			// Returns null with a warning when the id is not in the effects array.
			FXEffect effect = Array.Find(effects, item => item.ID == id);
			if (effect == null)
			{
				Debug.LogWarning("Effect: " + id + " - not found", this);
				return null;
			}

			if (!effect.Rotate)
			{
				// Effects not marked Rotate always play upright, whatever rotation was passed.
				rotation = Quaternion.identity;
			}

			ParticleSystem pooled = FromPool(id);
			if (pooled == null)
			{
				GameObject created = InstantiateResource(id, position, rotation);
				return created != null ? created.transform : null;
			}

			// A pooled system is moved under the container and placed before it is activated and
			// played, so it does not start at its old position.
			pooled.transform.SetParent(Container);
			pooled.transform.position = position;
			pooled.transform.rotation = rotation;
			pooled.gameObject.SetActive(true);
			pooled.Play();
			return pooled.transform;
		}

		public void Play(int id, Transform transform, bool setParent = false)
		{
			// Only the position and rotation are taken from the transform; with setParent the
			// effect also follows the transform afterwards.
			Transform effect = Play(id, transform.position, transform.rotation);
			if (effect != null && setParent)
			{
				effect.SetParent(transform);
			}
		}

		public void Play(HitType hit, PhysicMaterial material, Vector3 point, Vector3 normal)
		{
			int id = -1;
			// An exact material match wins and ends the search. A null-material row is kept only
			// as a fallback, and if several match the last one wins. With rows (Bullet, Metal, 3)
			// and (Bullet, null, 1), a Bullet hit on Wood plays 1 and a Bullet hit on Metal plays
			// 3, whichever row comes first.
			foreach (HitEffect item in hitEffects)
			{
				if (item.hit != hit)
					continue;

				if (item.material == material)
				{
					id = item.effectId;
					break;
				}

				if (item.material == null)
				{
					id = item.effectId;
				}
			}

			if (id >= 0)
			{
				// A zero normal gives no direction to look along, so the identity rotation is used
				// instead of LookRotation.
				Play(id, point, normal == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(normal));
			}
		}

		public void Play(HitType hit, RaycastHit raycastHit)
		{
			// A hit without a collider passes a null material, and a null-material row then
			// matches it in the exact check.
			Play(hit, raycastHit.collider != null ? raycastHit.collider.sharedMaterial : null, raycastHit.point, raycastHit.normal);
		}

		public void PutIntoPool(int id, ParticleSystem effect)
		{
			if (effect == null)
				return;

			Queue<ParticleSystem> queue;
			if (!pool.TryGetValue(id, out queue))
			{
				queue = new Queue<ParticleSystem>();
				pool[id] = queue;
			}

			// The system is stopped, moved under the container and deactivated before queuing, so
			// the object Play gets back is idle.
			effect.Stop();
			effect.transform.SetParent(Container);
			effect.gameObject.SetActive(false);
			queue.Enqueue(effect);
		}

		private ParticleSystem FromPool(int id)
		{
			Queue<ParticleSystem> queue;
			if (!pool.TryGetValue(id, out queue))
				return null;

			// Entries destroyed while they were queued compare equal to null under Unity's object
			// equality and are skipped.
			while (queue.Count > 0)
			{
				ParticleSystem effect = queue.Dequeue();
				if (effect != null)
					return effect;
			}

			return null;
		}

		private void Awake()
		{
			SaveInstance();
		}

		private void OnDestroy()
		{
			DeleteInstance();
		}
	}
}
