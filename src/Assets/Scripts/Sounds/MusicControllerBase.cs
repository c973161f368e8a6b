/*
 * Switches music between the "fast" and "slow" placements depending on whether the speed-boost
 * time bonus has time left, and schedules the return to "slow" when the bonus runs out.
 */
using System.Collections;
using UnityEngine;
namespace CyreLor
{
	public class MusicControllerBase : MusicController
	{
		[SerializeField] private string bonusId = "timeBonuses.speedboost";
		private DataTimeBonus dataTimeBonus;

		protected override void Init()
		{
			base.Init();
			dataTimeBonus = ExtensionsBase.GetData<DataTimeBonus>(ReferenceType.TimeBonuses, bonusId);
			if (dataTimeBonus != null)
			{
				dataTimeBonus.OnChangedItem += Switch;
				Switch();
			}
		}

		private void Switch()
		{
			if (dataTimeBonus.Left.current > 0f)
			{
				Fast();
			}
			else
			{
				Play("slow");
			}
		}
		private void Fast()
		{
			Play("fast");
			ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StopStaticCoroutine(this);
			// Stopping first keeps only one pending timer. For example, with 12 s left it waits 12
			// s, then polls every 0.1 s until Left reaches zero, switches back to slow and calls
			// Send on the bonus.
			ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, StopMusicCoroutine((float)dataTimeBonus.Left));
		}

		private IEnumerator StopMusicCoroutine(float time)
		{
			yield return new WaitForSeconds(time);
			while ((float)dataTimeBonus.Left > 0f)
			{
				yield return new WaitForSeconds(0.1f);
			}
			Play("slow");
			dataTimeBonus.Send();
		}
	}
}
