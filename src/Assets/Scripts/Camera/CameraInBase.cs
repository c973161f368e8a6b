/*
 * Drives a base-screen camera that spins slowly around the vertical axis and zooms by changing the
 * field of view. It listens to every sender in senders. On SetPage it shows itself only for pages
 * in enablePages and pauses auto-rotation on the Shop and Equipment pages. When marked as
 * mainCamera, it registers as the MainCamera instance in Awake and with the camera switcher in
 * Start, and undoes both in OnDestroy. Update combines the constant spin with left-button mouse
 * drag and applies scroll input through the zoom clamper.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using System.Collections;

using System.Collections.Generic;

using ExtensionsBase = CyreLor.ExtensionsBase;

namespace CyreLor
{
    public class CameraInBase : MonoBehaviour, ISubscriber, ICamera, IMainCamera
    {
        [SerializeField]
        List<Page> enablePages;

        [SerializeField]
        float rotationSpeed = 3.0f;

        [SerializeField]
        float zoomSpeed = 3.0f;

        [SerializeField]
        bool mainCamera = true;

        /// <summary>
        /// Holds the auto-rotation speed while rotation is paused; Start overwrites this initial
        /// value with the inspector rotationSpeed.
        /// </summary>
        float rotationSpeedSave = 6.0F;

        [SerializeField]
        StaticType[] senders;
        [SerializeField]
        float targetRotation;
        [SerializeField]
        float target;
        bool chase = false; 

        [SerializeField]
        Camera camera;

        [SerializeField]
        Clamper zoom;

        Coroutine move;

        Coroutine force;

        List<ISubscriber> subscribers;

        public ICameraEffecter Effecter
        {
            get;
            set;
        }

        public Vector3 PointFromCamera
        {
            get
            {
                return new Vector3();
            }
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public Camera Camera
        {
            get
            {
                // Falls back to the first Camera in the children when none is assigned, and caches
                // it.
                if (camera == null)
                {
                    camera = GetComponentInChildren<Camera>();
                }
                return camera;
            }
        }

        public void SetTarget(Transform target)
        {
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.MainCamera;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        void Awake()
        {
            if (mainCamera)
            {
                SaveInstance();
            }
        }

        public string Description
        {
            get
            {
                return "[CameraInBase] " + name;

            }

            set
            {
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.HeroChase:

                    break;
                case Message.SetPage:
                    Page page = parameters.Get<Page>(0);
                    // Deactivating the GameObject stops Update, but the subscriptions made in
                    // Start stay in place, so a later SetPage for an enabled page can turn the
                    // camera back on.
                    gameObject.SetActive(enablePages.Contains(page));
                    if (page == Page.Shop || page == Page.Equipment)
                    {
                        // Saving only a non-zero speed keeps the real speed when Shop and
                        // Equipment are entered one after another. Example: with speed 3, Shop
                        // saves 3 and sets 0; Equipment then sees 0 and keeps 3; Base restores 3.
                        rotationSpeedSave = rotationSpeed == 0.0F ? rotationSpeedSave : rotationSpeed;
                        rotationSpeed = 0.0F;
                    }
                    if (page == Page.Base)
                    {
                        rotationSpeed = rotationSpeedSave;
                    }
                    break;
                default:
                    break;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public bool IsMain
        {
            get
            {
                return true;
            }
        }

        public void Activate(bool on)
        {
            // Only the Camera component is toggled; the GameObject and its Update keep running.
            Camera.enabled = on;
        }

        public void RegisterInSwitcher()
        {
            // Registration is skipped when no CameraSwitcher exists, so the camera also works
            // without one.
            if (ExtensionsBase.Exists(CyreLor.StaticType.CameraSwitcher))
            {
                ExtensionsBase.Instance<ICameraSwitcher>(CyreLor.StaticType.CameraSwitcher).AddCamera(this);
                    
            }
        }
        public void UnRegisterInSwitcher()
        {
            if (ExtensionsBase.Exists(CyreLor.StaticType.CameraSwitcher))
            {
                ExtensionsBase.Instance<ICameraSwitcher>(CyreLor.StaticType.CameraSwitcher).RemoveCamera(this);
            }
        }

        void Start()
        {
            for (int i = 0; i < senders.Length; i++)
            {
                // Each sender is looked up only once, here, so the subscription depends on that
                // sender being registered when Start runs.
                StaticContainer.Get(senders[i]).AddSubscriber(this);
            }
            if(mainCamera)
            {
                RegisterInSwitcher();
            }
            rotationSpeedSave = rotationSpeed;
        }

        void OnDestroy()
        {
            for (int i = 0; i < senders.Length; i++)
            {
                ExtensionsBase.RemoveSubscriber(senders[i], this);
            }
            if (mainCamera)
            {
                UnRegisterInSwitcher();
                // The MainCamera slot is cleared only while it still points at this object, so a
                // camera that registered later is not removed.
                if(ExtensionsBase.Instance(CyreLor.StaticType.MainCamera) == this)
                {
                    DeleteInstance();
                }
            }
        }
        void Update()
        {
            if (!chase)
            {
                // Mouse drag is added to the auto-rotation only while the left button is held; the
                // factor of 100 brings the axis delta to the same per-second scale as
                // rotationSpeed before both are multiplied by frame time.
                float mousex = Input.GetMouseButton(0) ? Input.GetAxis("Mouse_X") * 100.0f : 0.0f;
                transform.Rotate(Vector3.up, (rotationSpeed + mousex) * Time.deltaTime);
                float zoomTarget = Input.GetAxis("Mouse_Scroll");
                // Scroll input is scaled by frame time and zoomSpeed before being added to the
                // clamper, and the clamper's current value becomes the field of view every frame.
                float addZoom = Time.deltaTime * zoomSpeed * zoomTarget;
                zoom.Plus(addZoom);
            }
            Camera.fieldOfView = zoom.current;
        }
        IEnumerator Move(float target)
        {
            this.target = target;
            target += Mathf.Abs(target - targetRotation) > 180.0f ?
            Mathf.Sign(targetRotation - target) * 360.0f : 0.0f;
            while (!Mathf.Approximately(targetRotation, target))
            {
                float delta = target - targetRotation;
                targetRotation += Mathf.Clamp(Mathf.Abs(delta) * Mathf.Abs(delta), 1.0f, rotationSpeed) *
                                    Mathf.Sign(delta) * Time.deltaTime;
                transform.eulerAngles = new Vector3(0.0F, targetRotation, 0.0F);
                yield return null;
            }
            targetRotation = Mathf.Repeat(target, 360.0f);
            transform.eulerAngles = new Vector3(0.0F, targetRotation, 0.0F);
        }
    }
}
