/*
 * Shows one player parameter in a UI row and, for rows set to Cage, the name of the current
 * weapon. It registers with the UI hub in Start and leaves it in OnDestroy, and in between reacts
 * to broadcast messages. ParameterChanged updates the texts and fill bar only when the reported
 * setting matches this row's. ToBattle and WeaponUsed rewrite the key label from the selected shop
 * weapon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	/// <summary>
	/// Parameters of player in Base, Battle
	/// </summary>
	public class PlayerParameter : UIBase, ISubscriber
	{
		[SerializeField] private SettingName setting;
		[SerializeField] private Text key;
		[SerializeField] private Text valueCurrent;
		[SerializeField] private Text valueMax;
		[SerializeField] private Image filler;

		public string Description
		{
			get { return name; }
			set { name = value; }
		}

		public void Reaction(Message message, params object[] parameters)
		{
			switch(message)
			{
				case Message.ParameterChanged:
					if(parameters.Get<SettingName>(0) != setting)
						break;

					// Both values are floored before display, so 37.8 of 100 shows as "37" plus
					// the setting's suffix, "100", and a bar filled to 0.37.
					float current = Mathf.Floor(parameters.Get<float>(0));
					float max = Mathf.Floor(parameters.Get<float>(1));

					if(valueCurrent != null)
					{
						valueCurrent.text = current.ToString() + setting.Suffix();
					}

					if(valueMax != null)
					{
						valueMax.text = max.ToString();
					}

					if(filler != null)
					{
						filler.fillAmount = current/max;
					}

					break;
				case Message.ToBattle:
					SetWeaponNames(WeaponSlot.Primary);
					break;
				case Message.WeaponUsed:
					// ToBattle names every row after the primary weapon, while WeaponUsed only
					// renames Cage rows, using the weapon in the reported slot.
					if(setting == SettingName.Cage)
						SetWeaponNames(parameters.Get<WeaponSlot>(0));

					break;
			}
		}

		/// <summary>
		/// On battle scene starts and weapon used
		/// </summary>
		private void SetWeaponNames(WeaponSlot slot)
		{
			IShopEntity weapon;

			if(slot == WeaponSlot.Primary)
				weapon = StaticType.Entities.Instance<IEntitiesContainer>().GetSelectedWeapon(ItemShopType.ItemPrimary);
			else weapon = StaticType.Entities.Instance<IEntitiesContainer>().GetSelectedWeapon(ItemShopType.ItemSecondary);

			// Without a selected weapon in that slot the label falls back to the fixed text
			// "Weapon".
			if(weapon != null)
			{
				key.text = weapon.Title.Translate();
			}
			else key.text = "Weapon";
		}

		private void Start()
		{
			StaticType.UI.AddSubscriber(this);
		}

		private void OnDestroy()
		{
			StaticType.UI.RemoveSubscriber(this);
		}
	}
}
