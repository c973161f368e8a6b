/*
 * Plays hand animations on a legacy Animation component, picking a random clip from a group
 * configured per HandsAnimationType. Start puts every configured clip on its group's layer and
 * blends in an Idle clip. Later AnimationRequest messages play the requested type after a short
 * delay.
 */
namespace CyreLor.WEAPONS
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	[System.Serializable]
	public class AnimationClips
	{
		[SerializeField] private string name = "";
		[SerializeField] private HandsAnimationType type = HandsAnimationType.None;
		[SerializeField] private int layer = 0;
		[SerializeField] private string[] clips = null;

		public int Layer { get { return layer; } }
		public HandsAnimationType Type { get { return type; } }
		public string[] Clips { get { return clips; } }
	}

	public class HandsAnimation : MonoBehaviour, IAnimatorSubscriber
	{
		[SerializeField] private Animation animation;
		[SerializeField] private AnimationClips[] clips;

		/// <summary>
		/// Built on first access from clips; each Type must appear only once, since Dictionary.Add
		/// throws on a duplicate key.
		/// </summary>
		private Dictionary<HandsAnimationType, AnimationClips> clipsDictionary;
		protected Dictionary<HandsAnimationType, AnimationClips> ClipsDictionary
		{
			get
			{
				if (clipsDictionary == null)
				{
					clipsDictionary = new Dictionary<HandsAnimationType, AnimationClips>();
					for (int i = 0; i < clips.Length; i++)
					{
						clipsDictionary.Add(clips[i].Type, clips[i]);
					}
				}
				return clipsDictionary;
			}
		}

		public string Description { get { return name; } set { name = value; } }

		public void Reaction(Message message, params object[] parameters)
		{
			if (message == Message.AnimationRequest)
			{
				StartCoroutine(PlayCoroutine(0.25f, parameters.Get<HandsAnimationType>(0)));
			}
		}

		private void Start()
		{
			for (int i = 0; i < clips.Length; i++)
			{
				for (int j = 0; j < clips[i].Clips.Length; j++)
				{
					animation[clips[i].Clips[j]].layer = clips[i].Layer;
				}
			}
			TryPlayAnimation(HandsAnimationType.Idle);
		}

		private IEnumerator PlayCoroutine(float t, HandsAnimationType type)
		{
			yield return new WaitForSeconds(t);
			TryPlayAnimation(type);
		}

		private void TryPlayAnimation(HandsAnimationType type)
		{
			AnimationClips val = null;
			// Types without a configured group are ignored silently.
			if (!ClipsDictionary.TryGetValue(type, out val)) return;
			// Fades the chosen clip toward full weight over 0.3 seconds.
			animation.Blend(val.Clips.RandomElement(), 1.0f, 0.3f);
		}

		public void Init()
		{
			// Replaces the serialized reference with the Animation on this GameObject.
			animation = GetComponent<Animation>();
		}
	}
}
