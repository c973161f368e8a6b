/*
 * Registers a main camera component in the shared static container on Awake and removes it on
 * destroy. It subscribes to input and game-manager messages on Start and forwards events to its
 * own subscribers. Subclasses override Reaction, SetTarget and GetRay; the base versions do
 * nothing or aim at the screen centre. PointFromCamera casts that ray into the scene, and the
 * static Root lazily builds a level parent object that matches the camera's heading.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class CameraBehaviour : MonoBehaviour, IMainCamera
    {
        #region Statis

        protected static CameraBehaviour instance;

        #endregion
        #region Fields
        [SerializeField]
        protected Transform transform = null;
        [SerializeField]
        private Camera mainCamera = null;
        protected Transform root;
        /// <summary>
        /// Created on first access through Subscribers.
        /// </summary>
        private List<ISubscriber> subscribers;

        #endregion

        public ICameraEffecter Effecter { get; set; }

        public virtual void SetTarget(Transform target)
        {

        }

        public string Description { get => $"[CameraBehavior] {name}"; set => name = value;}
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (this.subscribers == null)
                {
                    this.subscribers = new List<ISubscriber>();
                }
                return this.subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Adding the same subscriber twice has no effect.
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message type, params object[] parameters)
        {
            // Count is read on each pass over the live list, so subscribers added during a
            // Reaction call are reached in the same dispatch.
            for (int i = 0; i < this.Subscribers.Count; i++)
            {
                this.Subscribers[i].Reaction(type, parameters);
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
        }

        public bool IsEmpty => false;

        public StaticType StaticType => StaticType.MainCamera;
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        private void Awake()
        {
            this.SaveInstance();
        }

        protected virtual Ray GetRay()
        {
            // Integer division picks the centre pixel: a 1921 by 1081 screen gives (960, 540).
            Vector3 point = new Vector3(Screen.width / 2, Screen.height / 2);
            return this.mainCamera.ScreenPointToRay(point);
        }

        public static Transform Root
        {
            get
            {
                // The root is created once, then copies the camera's rotation with pitch set to 0,
                // keeping yaw and roll, so its forward direction stays horizontal.
                if (instance.root == null)
                {
                    instance.root = new GameObject("Camera Root").transform;
                    instance.root.rotation = instance.transform.rotation;
                    instance.root.localEulerAngles = new Vector3(0, instance.root.localEulerAngles.y, instance.root.localEulerAngles.z);
                }
                return instance.root;
            }
        }

        public Camera Camera => this.mainCamera;
        public Ray RayFromCamera => this.GetRay();
        public Vector3 PointFromCamera
        {
            get
            {
                Ray ray = this.RayFromCamera;
                RaycastHit hit;
                // A mask of -1 includes every layer. A hit farther than 100 units, or no hit,
                // returns Vector3.zero, which cannot be told apart from a hit at the origin.
                LayerMask mask = -1;
                if (Physics.Raycast(ray, out hit, 100.0f, mask))
                {
                    return hit.point;
                }
                return Vector3.zero;
            }
        }

        public Transform Transform => this.transform;

        protected virtual void Start()
        {
            // Without the transform reference, the camera does not subscribe to input or
            // game-manager messages.
            if (this.transform == null)
            {
                Debug.LogError("SET transform!!!", this);
                return;
            }
            ExtensionsBase.AddSubscriber(StaticType.Input, this);
            ExtensionsBase.AddSubscriber(StaticType.GameManager, this);

        }

        public void InitComponents()
        {
            // Fills both references from this object and the first Camera found on it or its
            // children.
            this.transform = GetComponent<Transform>();
            this.mainCamera = GetComponentInChildren<Camera>();
        }

        void OnDestroy()
        {
            this.DeleteInstance();
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
            ExtensionsBase.RemoveSubscriber(StaticType.GameManager, this);
        }
    }
}
