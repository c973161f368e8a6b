/*
 * MonoBehaviour host for one weapon. It owns a WeaponLogic built from its serialized type, points,
 * mask, hit and shell id, plus settings from an ISettingsContainer on the same object. It relays
 * messages between that logic, its own subscribers and the input, UI and camera services. Awake
 * loads settings and a model for the weapon in the profile slot. Start builds the logic and
 * registers animator and effect listeners. FixedUpdate drives optional auto-fire, and Button
 * messages in Reaction become Use, Prepare or Reload calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.WEAPONS {
	public class WeaponBehavior : MonoBehaviour, IWeaponBehaviour {
		[SerializeField] private WeaponType type = WeaponType.Ray;
		[SerializeField] private ButtonMode mode = ButtonMode.Press;
		[SerializeField] private ButtonKey keyShoot;
		[SerializeField] private LayerMask mask = 0;
		[SerializeField] private int shellId = -1;
		[SerializeField] private HitType hit;

		[SerializeField] private Transform[] points;

		[SerializeField] private bool autoShotEnabled = true;
		/// <summary>
		/// Auto-fire delay. It counts down by the frame step while a remote player is under the
		/// aim, and Refresh restores it otherwise.
		/// </summary>
		[SerializeField] private Clamper autoShotTime = new Clamper(1, 1);

		[SerializeField] private WeaponPoint modelPoint;
		[SerializeField] private WeaponSlot slot;

		public bool AutoShot { get; set; } = false;

		private List<ISubscriber> subscribers = new List<ISubscriber>();

		[SerializeField] private ISettingsContainer container;

		public Transform[] Points => points;
		public IWeaponData WeaponData { get; set; }

		public ISettingsContainer SettingsContainer {
			get {
				if (container == null) {
					container = GetComponent<ISettingsContainer>();
				}

				return container;
			}
		}

		private WeaponLogic weapon;

		/// <summary>
		/// The getter creates the logic lazily with no inventory whenever it is read before Init or
		/// Start assign one. The setter calls UnSubscribe on the old instance and Subscribe on the
		/// new one.
		/// </summary>
		private WeaponLogic Weapon {
			get {
				if (this.weapon == null) {
					this.weapon = WeaponLogic.Create(this.PerformerId, this.type, this.points, this.SettingsContainer.GetSettings(), this.mask, this.hit, this.shellId, null);
					this.weapon.Subscribe();
				}
				return this.weapon;
			}
			set {
				if (this.weapon != null) {
					this.weapon.UnSubscribe();
				}
				this.weapon = value;
				this.weapon.Subscribe();
			}
		}
		private int performerId = -1;
		public int PerformerId {
			get {
				// This reads the field rather than the property, so it never forces creation.
				// Before a logic exists it returns the cached id that Create will receive.
				return weapon != null ? weapon.PerformerId : performerId;
			}

			set {
				// Reading Weapon here creates the logic if none exists yet.
				if (Weapon != null) {
					Weapon.PerformerId = value;
				}
				this.performerId = value;
				Debug.Log(this.name + " set performer id " + performerId, this);
			}
		}

		private int team;
		public int Team {
			get {
				return team;
			}

			set {
				team = value;
				// Like PerformerId, this setter goes through the lazy getter and can create the
				// logic.
				Weapon.Team = value;
			}
		}

		public string Description {
			get { return name; }
			set { name = value; }
		}

		public List<ISubscriber> Subscribers => subscribers;

		public void AddSubscriber(ISubscriber subscriber) {
			if (subscriber == null) {
				Debug.LogWarning("Subscriber is null!!!", this);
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

		/// <summary>
		/// Subscribers are notified in the order they were added. AddSubscriber ignores nulls and
		/// duplicates.
		/// </summary>
		public void Event(Message type, params object[] parameters) {
			for (int i = 0; i < this.Subscribers.Count; i++) {
				this.Subscribers[i].Reaction(type, parameters);
			}
		}

		/// <summary>
		/// Runtime setup path used by WeaponInitializer. It collects every child named use_point as
		/// a fire point and aims at the Default and Unit_Enemy layers only.
		/// </summary>
		public void Init(WeaponType type, HitType hit, IInventory inventory) {
			this.type = type;
			this.hit = hit;
			this.points = transform.FindRecursivelyArray("use_point").ToArray();
			this.mask = (1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Unit_Enemy"));

			this.Weapon = WeaponLogic.Create(this.PerformerId, type, points, this.SettingsContainer.GetSettings(), this.mask, hit, this.shellId, inventory);
			// The behavior subscribes to its own logic, which forwards events such as
			// AnimationRequest and UpdateAmmo.
			this.Weapon.AddSubscriber(this);
		}

		public void Refresh() {
			Debug.Log(name + " Refresh!", this);
			this.SettingsContainer.GetSetting(SettingName.Cage).Refresh();

			this.Weapon.Cooldown = false;
		}

		/// <summary>
		/// Settings come from the entity of the weapon id assigned to this slot in the profile. If
		/// no entity is found, the serialized settings remain.
		/// </summary>
		private void Awake() {
			IEntitiesContainer entities = StaticType.Entities.Instance<IEntitiesContainer>();
			if (entities != null) {
				IWeaponEntity weaponEntity = entities.GetWeaponByID(StaticType.Profile.Instance<IProfile>().GetWeaponIdInSlot(slot));
				
				if (weaponEntity != null) {
					this.SettingsContainer.SetSettings(weaponEntity.Settings);
					
					if (this.modelPoint != null) {
						this.modelPoint.InstantiateModel(weaponEntity);
					}
				}
			}
		}

		private void Start() {
			// This replaces any logic created earlier through the lazy getter. Subscribe runs in
			// the setter and again on the next line; AddSubscriber skips duplicates, so effects
			// and shells are registered only once.
			this.Weapon = WeaponLogic.Create(this.PerformerId, this.type, this.points, this.SettingsContainer.GetSettings(), this.mask, this.hit, this.shellId, null);
			this.Weapon.Subscribe();
			this.Weapon.AddSubscriber(this);

			AddSubscriber(GetComponentInChildren<IAnimatorSubscriber>());
			AddSubscriber(GetComponentInChildren<IEffectSettings>());

			// Pushes the initial magazine and ammunition counts to the UI.
			SendMagazine();
		}

		/// <summary>
		/// Auto-fire runs only while AutoShot is on, which Zoom messages toggle, and only when the
		/// rate limit allows a shot.
		/// </summary>
		private void FixedUpdate() {
			if (!AutoShot) {
				return;
			}

			if (!this.Weapon.CanUse) {
				return;
			}

			Vector3 aimPoint = StaticType.MainCamera.Instance<IMainCamera>().PointFromCamera;

			// The ray goes from the first fire point toward the camera aim point, with Scope as
			// its range. Only a hit on the RemotePlayer layer counts down the timer. Any other
			// hit, or a miss, resets the timer and reports it to the UI.
			if (Physics.Raycast(new Ray(points[0].position, aimPoint - points[0].position), out var hit, this.SettingsContainer.GetSetting(SettingName.Scope).current, (int) mask)) {
				if (LayerMask.LayerToName(hit.transform.gameObject.layer) == "RemotePlayer") {
					autoShotTime.current -= Time.deltaTime;
					
					if (autoShotTime.current <= 0) {
						Debug.LogWarning(name + " SHOOT TO:" + hit.transform.name, this);
						// The timer is not refreshed after firing. While the target stays under
						// the aim, a shot follows on every fixed step where CanUse is true.
						ButtonProcess(keyShoot, mode);
					} else {
						StaticType.UI.Reaction(Message.AutoShotTimer, autoShotTime);
					}
				} else {
					autoShotTime.Refresh();
					StaticType.UI.Reaction(Message.AutoShotTimer, autoShotTime);
				}
			} else {
				autoShotTime.Refresh();
				StaticType.UI.Reaction(Message.AutoShotTimer, autoShotTime);
			}
		}

		private void OnEnable() {
			// OnEnable runs before Start, so this read may create a temporary logic that Start
			// later replaces.
			if (this.Weapon != null) {
				this.Weapon.UpdateTimer();
			}
		}

		private void OnDisable() {
			StaticType.Input.RemoveSubscriber(this);
		}

		private void OnDestroy() {
			StaticType.Input.RemoveSubscriber(this);
			StaticType.UI.RemoveSubscriber(this);
		}

		/// <summary>
		/// Applies the rate-of-fire and reload checks. UseByNet below skips them.
		/// </summary>
		public bool Use() {
			if (!this.Weapon.CanUse) {
				return false;
			}

			this.Weapon.Use();
			return true;
		}

		public void UseByNet() {
			this.Weapon.Use();
		}

		/// <summary>
		/// Prepare calls are throttled by the same CanUse gate as shots.
		/// </summary>
		private void Prepare() {
			if (!this.Weapon.CanUse) {
				return;
			}

			this.Weapon.Prepare();
			this.Event(Message.WeaponPrepared);
		}

		private void OnDrawGizmos() {
			// This draws the Scope range along the first fire point's forward direction, in the
			// editor only.
			if (this.SettingsContainer != null && points.Length > 0) {
				Debug.DrawLine(points[0].position, points[0].position + points[0].forward * this.SettingsContainer.GetSetting(SettingName.Scope).current, Color.cyan);
			}
		}

		public void AddSubscriberToWeapon(ISubscriber subscriber) {
			if (this.Weapon == null) {
				return;
			}

			this.Weapon.AddSubscriber(subscriber);
		}

		public void SendMagazine() {
			StaticType.UI.Reaction(Message.ParameterChanged, SettingName.Cage, this.SettingsContainer.GetSetting(SettingName.Cage).current, this.SettingsContainer.GetSetting(SettingName.Ammunition).current);
		}

		/// <summary>
		/// When the button mode matches this weapon's mode, the weapon fires. Any other mode of the
		/// shoot key runs Prepare, which for example lets the grenade and spawner weapons aim
		/// before firing.
		/// </summary>
		private void ButtonProcess(params object[] parameters) {
			ButtonMode buttonMode = parameters.Get<ButtonMode>(0);
			ButtonKey buttonKey = parameters.Get<ButtonKey>(0);

			if (buttonKey == this.keyShoot) {
				if (this.mode == buttonMode) {
					if (this.Use()) {
						// CurrentPoint already names the point that Perform fired from, because
						// the base Perform advances it first.
						this.Event(Message.EffectRequest, EffectTarget.Shot, this.points[this.Weapon.CurrentPoint]);
						this.Event(Message.WeaponUsed);

						// Recoil falls as fire rate rises. RPM 120 gives 250/120, about 2.08,
						// while RPM 600 gives about 0.42, which is clamped up to 0.75.
						float recoil = Mathf.Clamp(250 / this.SettingsContainer.GetSetting(SettingName.RPM).current, .75f, 3);
						StaticType.MainCamera.Reaction(Message.Recoil, recoil);

						// After updating the ammo UI, a network Effect event is raised, keyed by
						// the parent PhotonView's view id.
						this.SendMagazine();
						(StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>()).RaiseEvent(NetEvent.Effect,
							GetComponentInParent<PhotonView>().photonView.viewID
						);

					}
				} else {
					this.Prepare();
				}
			}

			// Reload reacts only to a press of the Reload key, whatever this weapon's shoot mode
			// is.
			if (buttonKey == ButtonKey.Reload) {
				if ((ButtonMode) parameters.Get<ButtonMode>(0) == ButtonMode.Press) {
					this.Weapon.Reload();
				}
			}
		}

		/// <summary>
		/// Zoom changes AutoShot only when auto-shot is enabled. Button messages are handled here
		/// and then forwarded to this behavior's own subscribers.
		/// </summary>
		public void Reaction(Message message, params object[] parameters) {
			switch (message) {
				case Message.Zoom: {
					if (this.autoShotEnabled) {
						this.AutoShot = parameters.Get<bool>(0);
					}
				} break;
				case Message.ImpactApplied: {
					this.SendMagazine();
				} break;
				case Message.Targetting: {
					this.Weapon.SetTarget(parameters.Get<Transform>(0));
				} break;
				case Message.AnimationRequest: {
					this.Event(message, parameters);
				} break;
				case Message.UpdateAmmo: {
					this.SendMagazine();
				} break;
				case Message.Button: {
					this.ButtonProcess(parameters);
					this.Event(message, parameters);
				} break;
			}
		}

		public void SetParent(Transform parent, bool worldPositionStays) {
			this.transform.SetParent(parent, worldPositionStays);
		}

		public void SetActive(bool value) {
			this.gameObject.SetActive(value);
		}
	}
}
