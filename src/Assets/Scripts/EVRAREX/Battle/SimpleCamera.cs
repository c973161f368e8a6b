/*
 * Camera that registers with the shared camera switcher, which turns it on or off. Awake disables
 * it, Start registers it and OnDestroy unregisters it. The Camera property finds or adds a Camera
 * component on first use, and IsMain is always false.
 */
using UnityEngine;

namespace CyreLor
{
	public class SimpleCamera : MonoBehaviour, ICamera
	{
		[SerializeField]
		private Camera camera;

		public string Name => name;
		public bool IsMain => false;

		public void Activate(bool on) => Camera.enabled = on;

		private Camera Camera
		{
			get
			{
				if ( camera == null )
				{
					camera = GetComponent<Camera>();

					if ( camera == null )
						camera = gameObject.AddComponent<Camera>();
				}
				return camera;
			}
		}

		private void Awake()
		{
			Activate(false);
		}

		private void Start()
		{
			RegisterInSwitcher();
		}

		private void OnDisable()
		{
			Debug.Log("Camera " + Name + " disabled!", this);
		}

		private void OnDestroy()
		{
			UnRegisterInSwitcher();
		}

		public void RegisterInSwitcher()
		{
			StaticType.CameraSwitcher.Instance<ICameraSwitcher>().AddCamera(this);
		}

		public void UnRegisterInSwitcher()
		{
			StaticType.CameraSwitcher.Instance<ICameraSwitcher>().RemoveCamera(this);
		}
	}
}
