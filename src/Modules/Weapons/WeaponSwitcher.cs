/*
 * Keeps a unit's list of weapon objects, equips picked-up ones under the WeaponContainer transform
 * and cycles through them with the mouse wheel. GetWeapon and the scroll handler both end in
 * SetCurrent(GameObject). That method activates the object, loads stored settings and an animator
 * by weapon name, rebuilds it through WeaponInitializer and, for the locally owned unit,
 * subscribes it to input and UI.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CyreLor.WEAPONS {
	public class WeaponSwitcher : MonoBehaviour, IWeaponSwitcher {
		[SerializeField] private List<GameObject> weapons;
		/// <summary>
		/// -1 means no weapon has been equipped yet.
		/// </summary>
		private int currentWeapon = -1;

		private Transform weaponPoint;

		private IUnitController unitController;

		private IInventory inventory;

		private List<GameObject> Weapons {
			get {
				if (this.weapons == null) {
					this.weapons = new List<GameObject>();
				}

				return this.weapons;
			}
		}
		private IInventory Inventory {
			get {
				if (this.inventory == null) {
					this.inventory = this.GetComponent<IInventory>();
				}

				return this.inventory;
			}
		}
		private IUnitController UnitController {
			get {
				if (this.unitController == null) {
					this.unitController = this.GetComponent<IUnitController>();
				}

				return this.unitController;
			}
		}

		public bool IsMine {
			get {
				if (this.UnitController == null) {
					Debug.LogErrorFormat(this, "Unit Controller is NULL! {0}", this.name);
					return false;
				}

				return this.UnitController.IsMine;
			}
		}

		public Transform WeaponPoint {
			get {
				if (this.weaponPoint == null) {
					this.weaponPoint = this.transform.FindRecursively("WeaponContainer");
				}

				return this.weaponPoint;
			}
		}

		/// <summary>
		/// A new weapon must first be accepted by the inventory, if one exists; a rejection returns
		/// false before anything changes. A weapon already in the list skips that check.
		/// </summary>
		public bool GetWeapon(GameObject weapon, bool dropCurrent) {
			if (!Weapons.Contains(weapon)) {
				if (this.Inventory != null) {
					IInventoryItem iitem = weapon.GetComponent<IInventoryItem>();
					if (iitem != null && !this.inventory.TrySetItem(iitem, dropCurrent)) {
						return false;
					}
					
				}

				Weapons.Add(weapon);
			}

			// The previous weapon always loses its input and UI subscriptions. It is deactivated
			// only when kept. When dropped, it is removed from the list, and SetCurrent recomputes
			// the index with IndexOf.
			if (this.currentWeapon >= 0) {
				if (!dropCurrent) {
					Weapons[currentWeapon].SetActive(false);
				}
				IWeaponBehaviour weaponBehaviour = Weapons[currentWeapon].GetComponent<IWeaponBehaviour>();
				StaticType.Input.RemoveSubscriber(weaponBehaviour);
				StaticType.UI.RemoveSubscriber(weaponBehaviour);

				if (dropCurrent) {
					this.Weapons.RemoveAt(this.currentWeapon);
				}
			}
			
			// Reparenting without keeping the world pose, then zeroing the local scale, position
			// and rotation, snaps the weapon onto the container.
			weapon.transform.SetParent(this.WeaponPoint, false);
			weapon.transform.localScale = Vector3.one;
			weapon.transform.localPosition = Vector3.zero;
			weapon.transform.localEulerAngles = Vector3.zero;
			weapon.GetComponent<IPickUpItem>().PickUp();
			
			this.SetCurrent(weapon);

			return true;
		}

		public IWeaponBehaviour CurrentWeapon { get; set; }

		#region Implementation of ISubscriber

		public string Description {
			get { return this.name; }
			set { this.name = value; }
		}

		public void Reaction(Message type, params object[] parameters) {
			switch (type) {
				case Message.Axis: {
					Axis axis = parameters.Get<Axis>(0);

					if (axis == Axis.Mouse_Scroll) {
						this.ChangeWeapon(parameters.Get<float>(0));
					}

				} break;
			}
		}

		#endregion

		private void Start() {
			StaticType.Input.AddSubscriber(this);
		}

		private void OnDestroy() {
			StaticType.Input.RemoveSubscriber(this);
		}

		/// <summary>
		/// Scroll amounts of 0.05 or less are ignored. Scrolling up selects the previous weapon and
		/// scrolling down the next, wrapping at both ends. With 3 weapons and index 0, scrolling up
		/// selects index 2.
		/// </summary>
		private void ChangeWeapon(float wheel) {
			int next = 0;
			if (Mathf.Abs(wheel) > 0.05f) {
				next = -(int) Mathf.Sign(wheel);
			}

			if (next == 0) {
				return;
			}

			var w = this.currentWeapon + next;
			if (w < 0) {
				w = Weapons.Count - 1;
			}

			if (w >= Weapons.Count) {
				w = 0;
			}

			this.SetCurrent(w);
		}

		private void SetCurrent(GameObject weapon) {
			this.currentWeapon = weapons.IndexOf(weapon);

			weapon.SetActive(true);

			WeaponInitializer weaponInitializer = weapon.GetOrAdd<WeaponInitializer>();
			weaponInitializer.Inventory = this.Inventory;
			
			// Stored data is found by object name. The settings are cloned, so each equipped
			// instance changes its own copy.
			var data = StaticType.WeaponStorage.Instance<IWeaponStorage>().GetSettings(weapon.name);
			if (data != null) {
				GetComponent<Animator>().runtimeAnimatorController = data.AnimatorController;
				weaponInitializer.Settings = data.Settings.Clone();
			}

			// Every equipped weapon is initialized as a ray weapon with bullet hits.
			weaponInitializer.Init(WeaponType.Ray, HitType.Bullet);

			CurrentWeapon = weapon.GetComponent<IWeaponBehaviour>();
			CurrentWeapon.AddSubscriber(GetComponent<IAnimatorHandler>());
			CurrentWeapon.WeaponData = data;
			
			// Only the local player's weapon gets input and UI, a performer id from its network
			// view, and a UI notice of the selected slot.
			if (this.IsMine) {
				StaticType.Input.AddSubscriber(CurrentWeapon);
				StaticType.UI.AddSubscriber(CurrentWeapon);
				CurrentWeapon.PerformerId = GetComponent<INetPlayer>().Sync.ViewID;
				StaticType.UI.Reaction(Message.WeaponChase, data == null ? -1 : data.Id, this.currentWeapon);
			}
		}

		/// <summary>
		/// Returns early when the list is empty or the index is already current. Otherwise the old
		/// weapon is deactivated and unsubscribed before the new one is equipped.
		/// </summary>
		private void SetCurrent(int nextWeapon) {
			if (this.Weapons.Count == 0) {
				return;
			}

			if (this.currentWeapon == nextWeapon) {
				return;
			}

			if (this.currentWeapon >= 0) {
				this.Weapons[this.currentWeapon].SetActive(false);
				IWeaponBehaviour weaponBehaviour = Weapons[currentWeapon].GetComponent<IWeaponBehaviour>();
				StaticType.Input.RemoveSubscriber(weaponBehaviour);
				StaticType.UI.RemoveSubscriber(weaponBehaviour);
			}

			this.currentWeapon = nextWeapon;
			GameObject weapon = this.Weapons[this.currentWeapon];
			this.SetCurrent(weapon);
		}
	}
}
