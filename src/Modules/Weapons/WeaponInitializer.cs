/*
 * Configures a weapon object in one call. It copies the serialized settings into a
 * SettingsContainer, added if missing, and fills defaults for key settings that look unset. It
 * then initializes WeaponBehavior with the type, hit and inventory, adds a weapon-type
 * BuffInteractor that notifies that behavior, and sets the shot effect to 0. Init(type, hit)
 * overrides the serialized type and hit before doing the same.
 */
using UnityEngine;
using System.Linq;
using System;

namespace CyreLor.WEAPONS {
	public class WeaponInitializer : MonoBehaviour {
		[SerializeField] private WeaponType type = WeaponType.Ray;
		[SerializeField] private HitType hit;

		[SerializeField] private Settings settings;
		[SerializeField] private IInventory inventory;

		private bool needAnimation = false;
		
		public IInventory Inventory {
			get {
				return this.inventory;
			}

			set {
				this.inventory = value;
			}
		}

		public Settings Settings {
			get {
				return this.settings;
			}

			set {
				this.settings = value;
			}
		}

		public void Init(WeaponType type, HitType hit) {
			this.type = type;
			this.hit = hit;

			this.Init();
		}

		public void Init() {
			SettingsContainer sc = this.gameObject.GetOrAdd<SettingsContainer>();
			sc.SetSettings(this.settings);

			// A maximum below 0.1 counts as unset. For example, a weapon without a Cage value gets
			// Clamper(0, 7, 7).
			if (sc.GetSetting(SettingName.Scope).Max < .1f) {
				sc.SetSetting(SettingName.Scope, new Clamper(100f));
			}

			if (sc.GetSetting(SettingName.RPM).Max < .1f) {
				sc.SetSetting(SettingName.RPM, new Clamper(120f));
			}

			if (sc.GetSetting(SettingName.Damage).Max < .1f) {
				sc.SetSetting(SettingName.Damage, new Clamper(10, 10, 15));
			}

			if (sc.GetSetting(SettingName.Cooldown).Max < .1f) {
				sc.SetSetting(SettingName.Cooldown, new Clamper(0, 1, 1));
			}
			
			if (sc.GetSetting(SettingName.Cage).Max < .1f) {
				sc.SetSetting(SettingName.Cage, new Clamper(0, 7, 7));
			}
			
			if (sc.GetSetting(SettingName.Ammunition).Max < .1f) {
				sc.SetSetting(SettingName.Ammunition, new Clamper(0, 42, 42));
			}

			// Settings must be complete before this call, because WeaponBehavior.Init reads them
			// to build its WeaponLogic.
			WeaponBehavior weapon = this.gameObject.GetOrAdd<WeaponBehavior>();
			weapon.Init(this.type, this.hit, this.inventory);

			if (this.needAnimation) {
				this.gameObject.GetOrAdd<HandsAnimation>().Init();
			}

			BuffInteractor bi = gameObject.GetOrAdd<BuffInteractor>();
			bi.Type = BuffInteractorType.Weapon;
			bi.AddSubscriber(weapon);

			gameObject.GetOrAdd<EffectSettings>().SetEffect(EffectTarget.Shot, 0);
		}
	}
}
