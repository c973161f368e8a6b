/*
 * Plays positional sound effects for an object. A SoundRequest message carrying an EffectTarget
 * plays every SoundPositioner configured for that target, each after its own delay, at the
 * object's position when the request arrived. It also receives animation events that count
 * footsteps in the profile's step counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class SoundSettingsSimple : MonoBehaviour, ISoundSettings
	{
		[SerializeField] private SoundPositioner[] selectors;
		private Dictionary<int, List<SoundPositioner>> dictionary;

		private DataLong dataStepsCount;

		public string Description
		{
			get { return "[SoundSettingsSimple] " + name; }
			set { name = value; }
		}

		public void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.SoundRequest:
					Play(parameters.Get<EffectTarget>(0));
					break;
			}
		}

		private Dictionary<int, List<SoundPositioner>> Dictionary
		{
			get
			{
				if (dictionary == null)
				{
					// Built on first use; several positioners may share a target, and all of them
					// play.
					dictionary = new Dictionary<int, List<SoundPositioner>>();
					for (int i = 0; i < selectors.Length; i++)
					{
						var item = selectors[i];
						List<SoundPositioner> list = null;
						if (!dictionary.TryGetValue((int)item.Target, out list))
						{
							list = new List<SoundPositioner>();
							dictionary[(int)item.Target] = list;
						}
						list.Add(item);
					}
				}
				return dictionary;
			}
		}

		private void Start()
		{
			dataStepsCount = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, "longs.steps");
		}

		public void Play(EffectTarget target)
		{
			List<SoundPositioner> selector = null;
			if (!Dictionary.TryGetValue((int)target, out selector)) return;
			for (int i = 0; i < selector.Count; i++)
			{
				// One coroutine per positioner, so different delays run in parallel.
				StartCoroutine(PlayDelay(selector[i], transform.position));
			}
		}

		private IEnumerator PlayDelay(SoundPositioner positioner, Vector3 position)
		{
			yield return new WaitForSeconds(positioner.Delay);
			positioner.Play(position);
		}

		#region AnimationEvents
		public void PlayFootStepAudio()
		{
			// Nothing is counted before Start has fetched the counter, or if the profile has none.
			if (dataStepsCount != null)
				dataStepsCount.Increment(1L);
		}
		#endregion
	}
}
