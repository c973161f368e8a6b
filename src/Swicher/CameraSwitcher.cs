using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using CyreLor;

namespace CyreLor {
    #region contracts
	#endregion
	/// <summary>
	/// Adds cameras to every object tagged with slotsTag, keeps track of them and cycles through
	/// them on the switch-camera button. It also forwards events to its own subscribers.
	/// </summary>
	public class CameraSwitcher:MonoBehaviour,ICameraSwitcher {
        #region variables
        [SerializeField]
        private string slotsTag = "CameraSlot";
        [SerializeField]
        private LayerMask cullingMask = default;
        private List<ISubscriber> subscribers;
        private List<ICamera> cameras;
        private ICamera currentCamera;
        private ICamera mainCamera;
        #endregion
        #region interface
        public string Description { get { return "[CameraSwitcher] " + name; } set { name = value; } }
        public List<ISubscriber> Subscribers {
			get {
				if (subscribers == null) {
					subscribers = new List<ISubscriber>();
				}
				return subscribers;
			}
		}
		/// <summary>
		/// A subscriber that is already in the list is ignored, so Event notifies each one once.
		/// </summary>
		public void AddSubscriber(ISubscriber subscriber) {
			if (Subscribers.Contains(subscriber)) {
				return;
			}
			Subscribers.Add(subscriber);
		}
		public void RemoveSubscriber(ISubscriber subscriber) {
			Subscribers.Remove(subscriber); 
		}
		public void Event(Message type, params object[] parameters) {
			for (int i = 0; i < Subscribers.Count; i++) {
				Subscribers[i].Reaction(type, parameters);
			}
		}
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case ( Message.Button ):
                    {
                        if (parameters.Get<ButtonMode>(0) == ButtonMode.Down) {
                            ButtonKey key = parameters.Get<ButtonKey>(0);
                            switch (key)
                            {
                                case ButtonKey.SwitchCamera:
                                {
                                    NextCamera(1);
                                    break;
                                }
                            }
                        }

                        break;
                    }
                case ( Message.LevelLoaded ):
                    {
                        // On level load, cameras are added for the new scene's slots and then the
                        // switcher is deactivated. OnDisable then hands control back to the main
                        // camera.
                        FindSlots();
                        gameObject.SetActive(false);
                        break;
                    }
                case ( Message.Respawn ):
                {
                    // Deactivating the switcher on respawn restores the main camera through
                    // OnDisable.
                    gameObject.SetActive(false);
                    break;
                }

                case ( Message.Destroy):
                    {
                        // Reactivating the switcher here is what lets NextCamera run again; it
                        // returns early while the object is inactive.
                        gameObject.SetActive(true);
                        break;
                    }         
            }
        }
		public bool IsEmpty {
			get {
				return false;
			}
		}
		public StaticType StaticType {
			get {
				return StaticType.CameraSwitcher;
			}
		}
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        #endregion
        #region properties
        protected List<ICamera> Cameras {
			get {
				if (cameras == null) {
					cameras = new List<ICamera>();
				}
				return cameras;
			}
		}
		#endregion | properties |
		#region signals
		#region unity signals
		private void Awake() {
			// The switcher survives scene loads, so its registration and subscriptions persist.
			// Slots are searched again on LevelLoaded.
			DontDestroyOnLoad(gameObject);
            SaveInstance();

		}
		void Start () {
			// Both subscriptions are removed again in OnDestroy.
			ExtensionsBase.AddSubscriber(StaticType.Input, this);
			ExtensionsBase.AddSubscriber(StaticType.SceneManager, this);
		    FindSlots();
		}
		private void OnEnable() {
            ColoredDebug.Log(name + " enable!", this, RichColor.Lime);
		}
		private void OnDisable() {
            ColoredDebug.Log(name + " disable!", this, RichColor.Lime);
			// Disabling always switches back to mainCamera. When mainCamera is null, the current
			// camera is only deactivated.
			SwitchCameras(mainCamera);
		}
		private void OnDestroy() {
            DeleteInstance();
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
            ExtensionsBase.RemoveSubscriber(StaticType.SceneManager, this);
		}
		#endregion | unity signals |
		#endregion | signals |
		#region methods
		#region static
		#endregion | static |
		#region public
		private void FindSlots() {
		    var slots = GameObject.FindGameObjectsWithTag(slotsTag);
		    foreach (GameObject slot in slots) {
		        CreateCameraInSlot(slot);
		    }
		}

		private void CreateCameraInSlot(GameObject gameObject) {
		    // Existing Camera and SimpleCamera components are reused, so running FindSlots again
		    // over the same slots adds nothing. cullingMask applies only to cameras created here.
		    if (gameObject.GetComponent<Camera>() == null) {
		        gameObject.AddComponent<Camera>().cullingMask = cullingMask;
            }
		    if (gameObject.GetComponent<SimpleCamera>() == null)
		    {
		        // Only a newly added SimpleCamera calls RegisterInSwitcher; an existing one is
		        // left as it is.
		        gameObject.AddComponent<SimpleCamera>().RegisterInSwitcher();
		    }
		}

		public void AddCamera(ICamera camera) {
			if (Cameras.Contains(camera)) {
				return;
			}
			Cameras.Add(camera);
			// A camera flagged IsMain becomes both current and main. A later main camera replaces
			// an earlier one.
			if (camera.IsMain) {
				currentCamera = camera;
				mainCamera = camera;
			}
			
		}
		public void RemoveCamera(ICamera camera) {
			Cameras.Remove(camera);
			// Clearing these references keeps a removed camera from being deactivated or restored
			// later.
			if (currentCamera == camera) {
				currentCamera = null;
			}
			if (mainCamera == camera) {
				mainCamera = null;
			}
		}
		private void SwitchCameras(ICamera camera) {
			// The old camera is deactivated before the new one is activated. Passing null only
			// turns off the current one.
			if (currentCamera != null) {
                Debug.Log("Dectivate camera " + currentCamera.Name, this);
                currentCamera.Activate(false);
			}
			currentCamera = camera;
			if (currentCamera != null) {
                Debug.Log("Activate camera " + camera.Name, this);
                currentCamera.Activate(true);
				
			}
		}
		private void SwitchCameras(int index) {
			// Out-of-range indices wrap around. With 3 cameras, index 3 becomes 0 and index -1
			// becomes 2. The caller must ensure Count is above 0.
			if (index >= Cameras.Count) index = 0;
			if (index < 0) index = Cameras.Count - 1;
            Debug.Log("Camera next: [" + index + "] " + Cameras[index].Name, this);
			SwitchCameras(Cameras[index]);
		}
		private void NextCamera(int direction) {
		    // Does nothing while the switcher is inactive or while no cameras are registered.
		    if (!gameObject.activeSelf) return;
			if (Cameras.Count == 0) return;
			// If currentCamera is not in the list, IndexOf returns -1, so direction 1 selects
			// index 0.
			var index = Cameras.IndexOf(currentCamera);
            Debug.Log("Camera current: [" + index + "] " + (currentCamera != null ? currentCamera.Name : "none"), this);
            index += direction;
			SwitchCameras(index);
		}
        #endregion | methods |
        #endregion | methods |
    }	
}
