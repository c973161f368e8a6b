using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
	/// <summary>
	/// A part of the UI instantiated from Resources under a parent, destroyed as a whole
	/// </summary>
	public class Instantiator : MonoBehaviour
	{
		private List<ISubscriber> subscribers = new List<ISubscriber>();

		public static Instantiator Create(GameObject parent, string resourcePath)
		{
			GameObject prefab = Resources.Load<GameObject>(resourcePath);
			GameObject instance = Instantiate(prefab, parent.transform, false);
			instance.name = prefab.name;

			return instance.GetOrAdd<Instantiator>();
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if(!subscribers.Contains(subscriber))
				subscribers.Add(subscriber);
		}

		public void DestroyAll()
		{
			Destroy(gameObject);
		}
	}
}
