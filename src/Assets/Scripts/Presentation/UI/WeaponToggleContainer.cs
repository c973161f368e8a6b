/*
 * Toggle container for one weapon slot that adds the slot to its broadcast and reloads its
 * selection when the chosen hero changes.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor.UI
{
	public class WeaponToggleContainer : ToggleContainer
	{
		[SerializeField] private WeaponSlot slot;

		public override void Reaction(Message type, params object[] parameters)
		{
			if(type == Message.HeroChase)
			{
				// Only containers set up with the WeaponChase message respond to hero changes.
				if(message == Message.WeaponChase)
				{
					StartCoroutine(WaitOneFrameAndSetHero(parameters.Get<int>(0)));
				}
			}
		}

		private IEnumerator WaitOneFrameAndSetHero(int heroId)
		{
			yield return new WaitForEndOfFrame();
			// Replaces the save parameter with one keyed on the unit and hero id, with the slot
			// and current index added through SetDepth, so the following Load reads the selection
			// stored for that hero.
			parameter = new SaveInt(SaveKey.Unit, heroId);
			parameter.SetDepth(new SaveInt(saveKey, (int)slot));
			parameter.SetDepth(new SaveInt(saveKey, current));
			Load();
		}

		protected override void SelectToggle(int index)
		{
			Event(message, index, slot);
		}
	}
}
