// Stand-in for the outside services' own threads (the store, the ad network, the web): their answers reach the game
// on a following frame, from a hidden object that the frame loop updates. Engine.Reset destroys it, and the answers
// still pending with it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal sealed class ServiceLoop : MonoBehaviour
	{
		static ServiceLoop current;
		readonly List<(int frame, Action action)> pending = new List<(int, Action)>();

		/// <summary>The live loop, made when there is none (the first call, or the first after Engine.Reset).</summary>
		internal static ServiceLoop Current
		{
			get
			{
				if (current == null)
				{
					var go = new GameObject("[stand-in services]") { hideFlags = HideFlags.HideAndDontSave };
					DontDestroyOnLoad(go);
					current = go.AddComponent<ServiceLoop>();
				}
				return current;
			}
		}

		/// <summary>Runs the action on the next frame (not the one that asks).</summary>
		internal static void Later(Action action)
		{
			Current.pending.Add((Time.frameCount + 1, action));
		}

		void Update()
		{
			foreach (var entry in pending.ToArray())
			{
				if (entry.frame > Time.frameCount) continue;
				pending.Remove(entry);
				try { entry.action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
