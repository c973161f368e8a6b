/*
 * Shared firing logic for every weapon type, plus small command objects that each call one
 * WeaponLogic method. Create chooses the subclass for a WeaponType. Init stores the points,
 * settings, mask and inventory and builds the action list that Use runs in order: Perform,
 * UpdateTimer, then ChangeCage when the magazine had rounds at creation. Rate of fire, reload
 * cooldown, spread and the rotating fire point are all derived from the shared Settings object.
 * Results are broadcast as messages to subscribers such as effects and shells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.WEAPONS {
	public class WeaponUse : IWeaponAction {
		private WeaponLogic weapon;

		public WeaponUse(WeaponLogic weapon) {
			this.weapon = weapon;
		}
		public void Execute() {
			this.weapon.Perform();
		}
	}

	public class WeaponUpdateTimer : IWeaponAction {
		private WeaponLogic weapon;

		public WeaponUpdateTimer(WeaponLogic weapon) {
			this.weapon = weapon;
		}

		public void Execute() {
			this.weapon.UpdateTimer();
		}
	}

	public class WeaponChangeCage : IWeaponAction {
		private WeaponLogic weapon;

		public WeaponChangeCage(WeaponLogic weapon) {
			this.weapon = weapon;
		}
		public void Execute() {
			this.weapon.ChangeCage();
		}
	}

	public class WeaponReload : IWeaponAction {
		private WeaponLogic weapon;

		public WeaponReload(WeaponLogic weapon) {
			this.weapon = weapon;
		}
		public void Execute() {
			this.weapon.Reload();
		}
	}

	public abstract class WeaponLogic : IWeapon {
		public Settings settings;

		protected Transform target;
		protected Transform[] points;
		protected LayerMask mask = 0;
		protected int performerId = -1;
		protected int shellId = -1;
		protected HitType hit;

		/// <summary>
		/// This is the Time.time of the last Use. Both CanUse and Dispersion measure from it.
		/// </summary>
		protected float useTime = -1;
		protected float cageTime = -1;
		private bool cooldown = false;

		/// <summary>
		/// The order matters. Perform runs before UpdateTimer, so during Perform the useTime value
		/// is still the previous shot's time.
		/// </summary>
		private List<IWeaponAction> actions;

		private int currentPoint = 0;
		private int consumableId = -1;
		private IInventory inventory;

		protected Transform Point => points[this.CurrentPoint];

		/// <summary>
		/// With no target, the aiming point lies one unit short of the Scope range along the fire
		/// point's forward direction.
		/// </summary>
		protected Vector3 AimingPoint {
			get {
				if (this.target == null) {
					return this.Point.position + this.Point.forward * (settings[SettingName.Scope].current - 1);
				}

				return this.target.position;
			}
		}

		private int team;
		public int Team {
			get {
				return this.team;
			}

			set {
				this.team = value;
			}
		}

		public int CurrentPoint => this.currentPoint;

		/// <summary>
		/// The minimum interval is 60 / RPM seconds. For example, RPM 120 allows one shot every 0.5
		/// s. No shot is allowed during a reload cooldown.
		/// </summary>
		public bool CanUse => Time.time - this.useTime > 60 / settings[SettingName.RPM].current && !this.cooldown;
		public bool Cooldown {
			get {
				return cooldown;
			}

			set {
				// Clearing the flag also stops any running reload coroutine registered under this
				// weapon. Reload sets the field directly instead.
				this.cooldown = value;

				if (!value) {
					(StaticType.Coroutines.Instance<ICoroutines>()).StopStaticCoroutine(this);
				}
			}
		}
		public int PerformerId {
			get { return this.performerId; }
			set { this.performerId = value; }
		}

		protected Vector3 Dispersion {
			get {
				// Spread is 0.05 × Radius until 0.45 s after the previous shot, then drops
				// linearly to zero at 0.5 s. A gap of 0.48 s gives 0.02 × Radius.
				return Mathf.Clamp(.5f - (Time.time - this.useTime), 0, .05f) * UnityEngine.Random.insideUnitSphere * settings[SettingName.Radius].current;
			}
		}

		public string Description {
			get { return "[Weapon]"; }
			set { return; }
		}

		private List<ISubscriber> subscribers;
		public List<ISubscriber> Subscribers {
			get {
				if (this.subscribers == null) {
					this.subscribers = new List<ISubscriber>();
				}
				return this.subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber) {
			if (subscriber == null) {
				return;
			}

			if (this.Subscribers.Contains(subscriber)) {
				return;
			}

			this.Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber observer) {
			this.Subscribers.Remove(observer);
		}

		public void Event(Message message, params object[] parameters) {
			for (int i = 0; i < this.Subscribers.Count; ++i) {
				this.Subscribers[i].Reaction(message, parameters);
			}
		}

		public static WeaponLogic Create(int performerId, WeaponType type, Transform[] points, Settings settings, LayerMask mask, HitType hit, int shellId, IInventory inventory) {
			WeaponLogic result = null;

			switch (type) {
				case WeaponType.Melee: {
					result = new MeleeWeapon();
				} break;

				case WeaponType.Ray: {
					result = new RayWeapon();
				} break;

				case WeaponType.Shell: {
					result = new ShellWeapon();
				} break;

				case WeaponType.Grenader: {
					result = new GrenadeLauncher();
				} break;

				case WeaponType.Spawner: {
					result = new SpawnerWeapon();
				} break;
			}

			result.Init(performerId, points, settings, mask, hit, shellId, inventory);
			return result;
		}

		/// <summary>
		/// The cage-consuming action is added only when the magazine holds rounds at creation.
		/// Logic created with an empty cage never decrements it.
		/// </summary>
		private void Init(int performerId, Transform[] points, Settings settings, LayerMask mask, HitType hit, int shellId, IInventory inventory) {
			this.performerId = performerId;

			this.points = points;
			this.settings = settings;
			this.mask = mask;
			this.hit = hit;
			this.shellId = shellId;
			this.inventory = inventory;

			this.actions = new List<IWeaponAction>();
			this.actions.Add(new WeaponUse(this));
			this.actions.Add(new WeaponUpdateTimer(this));
			if (settings[SettingName.Cage].current > 0) {
				this.actions.Add(new WeaponChangeCage(this));
			}
		}

		public void UnSubscribe() {

		}

		/// <summary>
		/// Registers the effects service, and the shell pool when a shell id is set, then announces
		/// the current settings.
		/// </summary>
		public void Subscribe() {
			AddSubscriber(StaticType.Effects.Instance<IEffects>());
			
			if (this.shellId >= 0) {
				AddSubscriber(Shells.Instance);
			}

			Event(Message.UpdateAmmo, settings);
		}

		public void SetTarget(Transform target) {
			ColoredDebug.Log("Weapon set target: [" + target.GetName() + "]", target, new[] { "orange" });
			this.target = target;
		}

		public void Use() {
			for (int i = 0; i < this.actions.Count; ++i) {
				this.actions[i].Execute();
			}

			this.Event(Message.UpdateAmmo, this.settings);
		}

		public virtual void Prepare() {}
		public virtual void Perform() {
			this.NextPoint();
		}

		protected void NextPoint() {
			++this.currentPoint;

			// Fire points rotate: with three points, index 2 wraps back to 0.
			if (this.currentPoint >= this.points.Length) {
				this.currentPoint = 0;
			}
		}

		public void UpdateTimer() {
			this.useTime = Time.time;
		}

		public void ChangeCage() {
			--this.settings[SettingName.Cage].current;

			// Firing the last round starts an automatic reload.
			if (this.settings[SettingName.Cage].current <= 0) {
				new WeaponReload(this).Execute();
			}
			this.Event(Message.UpdateAmmo, this.settings);
		}

		/// <summary>
		/// Blocks firing at once and requests the reload animation. The cooldown coroutine then
		/// refills the cage and clears the block.
		/// </summary>
		public void Reload() {
			this.cooldown = true;

			this.Event(Message.AnimationRequest, AnimationType.Reload, true);

			if (this.settings[SettingName.Cooldown].current >= 0) {
				(StaticType.Coroutines.Instance<ICoroutines>()).StartStaticCoroutine(this, this.CooldownRoutine(this.settings[SettingName.Cooldown].current));
			}
		}

		private IEnumerator CooldownRoutine(float time) {
			// Rounds needed equals capacity minus what remains; for example, Max 7 with 2 left
			// gives 5.
			int shells = (int) (this.settings[SettingName.Cage].Max - this.settings[SettingName.Cage].current);
			
			if (this.inventory != null && this.consumableId != -1) {
				this.settings[SettingName.Ammunition].current = inventory.GetConsumable(this.consumableId, shells);
			}

			// When ammunition is tracked (Max above 0.1), the routine waits until at least one
			// round is in reserve. It then loads no more than the reserve holds, so a reserve of 3
			// against 5 needed loads 3.
			if (this.settings[SettingName.Ammunition].Max > .1f) {
				while (settings[SettingName.Ammunition].current < 1) {
					yield return null;
				}

				shells = (int) Mathf.Min(settings[SettingName.Ammunition].current, shells);
			}

			yield return new WaitForSeconds(time);

			// After the wait, the cooldown ends and the rounds move from the reserve into the
			// cage.
			this.cooldown = false;
			this.settings[SettingName.Ammunition].Plus(-shells);
			this.settings[SettingName.Cage].Plus(shells);
			this.Event(Message.UpdateAmmo, settings);
		}
	}
}
