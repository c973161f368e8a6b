/*
 * Holds an InputField reference; Start and Change are empty handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.NET
{
	public class Login : MonoBehaviour
	{
		[SerializeField] private InputField input;

		void Start()
		{
		}

		public void Change() { }
	}
}
