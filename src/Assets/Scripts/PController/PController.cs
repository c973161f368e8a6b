/*
 * Drives a unit from input, AI or network state. It subscribes to an input sender, turns axis
 * messages into camera-relative movement scaled by the Speed setting, rotates toward aim points
 * and relays events to its own subscribers. Control is switched with SetControlled, which attaches
 * this object and every child WeaponBehavior to the input sender and the UI, or detaches them
 * again. The protected transform field hides Component.transform and is filled in Awake, so Update
 * and movement code rely on Awake having run. An optional AI is ticked every fifth frame, and with
 * findNear set the current target from the game manager is tracked and announced.
 */
using CyreLor.WEAPONS;
using System.Collections.Generic;
using CyreLor.INTERACTIVES;
using CyreLor.BOTS;
using System;
using UnityEngine;
using UnityEngine.AI;

namespace CyreLor
{
    public class PController : MonoBehaviour, IUnitController
    {
        #region Fields
        [SerializeField]
        protected ControlType controlType;
        [SerializeField]
        protected SettingsContainer settingsContainer;
        [SerializeField]
        protected Rigidbody rigidbody;
        [SerializeField]
        protected Vector3 movement, axis, velocity;
        /// <summary>
        /// Movement used when there is no axis input. It is serialized, so it can be changed in the
        /// inspector.
        /// </summary>
        [SerializeField]
        Vector3 zero = Vector3.zero;
        /// <summary>
        /// When set, Awake subscribes this controller to it, which is how Use messages can arrive.
        /// </summary>
        [SerializeField]
        InteractiveBehavior interactive;

        /// <summary>
        /// Enables target tracking in Update.
        /// </summary>
        [SerializeField]
        bool findNear;
        [SerializeField]
        protected BOTS.AI ai;
        [SerializeField]
        protected AnimatorSystemBase animatorSystem;

        /// <summary>
        /// Kept in step with ai only by the AI setter. Start and Update test this flag, so they
        /// drive an AI only after it has been assigned through that property, while Awake and
        /// OnDestroy check AI directly.
        /// </summary>
        bool aiIsNotNull;

        public ColliderInfo ColliderInfo
        {
            get
            {
                if (colliderInfo == null)                
                    colliderInfo = GetComponent<ColliderInfo>();
                
                return colliderInfo;
            }
        }

        /// <summary>
        /// Created lazily on Model and linked back to this controller before first use.
        /// </summary>
        public AnimatorSystemBase AnimatorSystem
        {
            get
            {
                if (animatorSystem == null)
                {
                    animatorSystem = Model.GetOrAdd<AnimatorSystemBase>();
                    animatorSystem.PController = this;
                }
                return animatorSystem;
            }
        }

        public virtual GameObject Model
        {
            get
            {
                return gameObject;
            }
        }

        public IAI AI
        {
            get
            {
                return ai;
            }

            // The explicit cast throws for any IAI that is not a BOTS.AI. Null is accepted and
            // clears the flag.
            set
            {
                ai = (BOTS.AI)value;
                aiIsNotNull = ai != null;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                enabled = value;
            }
        }

        public Vector3 Movement
        {
            get
            {
                return movement;
            }
        }

        public ISettingsContainer SettingsContainer
        {
            get
            {
                if (settingsContainer == null)
                {
                    settingsContainer = gameObject.GetOrAdd<SettingsContainer>();
                }
                return settingsContainer;
            }
        }
        public Rigidbody Rigidbody
        {
            get
            {
                if (rigidbody == null)
                {
                    rigidbody = gameObject.GetOrAdd<Rigidbody>();
                }
                return rigidbody;
            }
        }

        private IMainCamera MainCamera
        {
            get
            {
                if (mainCamera == null)
                    mainCamera = StaticType.MainCamera.Instance<IMainCamera>();
                return mainCamera;
            }
        }

        public INetPlayer NetPlayer
        {
            get
            {
                if (netPlayer == null)
                {
                    netPlayer = GetComponent<INetPlayer>();
                }
                return netPlayer;
            }
        }

        /// <summary>
        /// Without an INetPlayer the unit counts as locally owned; otherwise it mirrors the network
        /// player's ownership. Each read overwrites isMine, so a value set through the setter lasts
        /// only until the next read, while CalculateMovement reads the field directly.
        /// </summary>
        public virtual bool IsMine
        {
            get
            {
                if (NetPlayer == null)
                {
                    isMine = true;
                    return isMine;
                }
                isMine = NetPlayer.IsMine;
                return isMine;
            }
            set
            {
                isMine = value;
            }
        }

        /// <summary>
        /// Team and Name read through NetPlayer with no null check, so they need an INetPlayer on
        /// this object.
        /// </summary>
        public int Team { get => NetPlayer.TeamID; set => NetPlayer.TeamID = value; }

        protected bool isMine;
        List<ISubscriber> subscribers = new List<ISubscriber>();
        protected ColliderInfo colliderInfo;
        #endregion Fields

        #region IPickupSender
        public List<ISubscriber> Subscribers
        {
            get
            {
                return subscribers;
            }
        }

        /// <summary>
        /// Duplicates are skipped, so each subscriber hears an Event once.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
                return;
            subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        #endregion IPickupSender

        #region MonoBehaviour
        /// <summary>
        /// Caches Transform here so the hiding transform field is usable from the first Update.
        /// </summary>
        protected virtual void Awake()
        {
            if (interactive != null)            
                interactive.AddSubscriber(this);            
           
            Transform = base.transform;

            if(AI != null)
            AI.Awake();
        }

        /// <summary>
        /// speedSetting must be fetched before any movement is calculated. The rigidbody test reads
        /// the serialized field rather than the Rigidbody property. A controller with no Rigidbody
        /// assigned in the inspector therefore returns early and neither takes control nor recaches
        /// Transform.
        /// </summary>
        protected virtual void Start()
        {
            speedSetting = SettingsContainer.GetSetting(SettingName.Speed);

            if (aiIsNotNull)
                AI.Start();

            if (rigidbody == null)
                return;

            if (IsMine)
                SetControlled(true);

            Transform = base.transform;
        }

        /// <summary>
        /// Clearing through the property also resets aiIsNotNull, so Update stops ticking the AI.
        /// </summary>
        private void OnDestroy()
        {
            if (AI != null)
            {
                AI.OnDestroy();
                AI = null;
            }
        }

        protected virtual void OnDrawGizmosSelected()
        {
            if(AI != null)
            AI.OnDrawGizmosSelected();
        }
        #endregion MonoBehaviour

        #region IUnitController
        public virtual void Init(bool tank)
        {

        }

        /// <summary>
        /// Taking control subscribes to the global input sender and, when a game manager exists,
        /// makes this the current unit. Releasing control detaches from the sender.
        /// </summary>
        public void SetControlled(bool value)
        {
            if (value)
            {
                SetSender(StaticType.Input.Instance());
                if (StaticType.GameManager.Exists())                
                    StaticType.GameManager.Instance<IGameManager>().SetCurrent(this);                
            }
            else            
                ResetSender();
        }

        /// <summary>
        /// Only weapons on active children are found here, whereas SetSender and ResetSender
        /// include inactive ones.
        /// </summary>
        public void AddSubscriberToWeapons(ISubscriber subscriber)
        {
            WeaponBehavior[] weapons = GetComponentsInChildren<WeaponBehavior>();
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i].AddSubscriberToWeapon(subscriber);
            }
        }

        ISender sender;
        /// <summary>
        /// Axis is zeroed so the unit does not keep moving on the last input once detached. Without
        /// a sender this does nothing.
        /// </summary>
        public void ResetSender()
        {
            if (sender == null)
                return;

            axis = Vector3.zero;
            sender.RemoveSubscriber(this);

            WeaponBehavior[] weapons = GetComponentsInChildren<WeaponBehavior>(true);

            for (int i = 0; i < weapons.Length; i++)
            {
                sender.RemoveSubscriber(weapons[i]);
                StaticType.UI.RemoveSubscriber(weapons[i]);
            }
            sender = null;
        }

        /// <summary>
        /// A previous sender, if any, is not detached first. Every child weapon, including inactive
        /// ones, is subscribed to both the sender and the UI, matching what ResetSender removes.
        /// </summary>
        public void SetSender(ISender sender)
        {
            if (sender == null)
            {
                Debug.LogError(name + " sender is null!", this);
                return;
            }

            this.sender = sender;

            sender.AddSubscriber(this);
            WeaponBehavior[] weapons = GetComponentsInChildren<WeaponBehavior>(true);

            for (int i = 0; i < weapons.Length; i++)
            {
                sender.AddSubscriber(weapons[i]);
                StaticType.UI.AddSubscriber(weapons[i]);
            }

            ColoredDebug.Log("[" + name + "] set sender: " + sender.Description, this, "yellow", "orange");
        }

        public void SetPlayer(INetPlayer player)
        {
        }

        public string Description { get { return name; } set { name = value; } }

        public Transform Transform
        {
            get
            {
                return transform;
            }
            set
            {
                transform = value;
            }
        }

        public string Name { get => NetPlayer.NickName; }
        public IWeaponSwitcher WeaponSwitcher { get; set; }

        public bool CanStop
        {
            get
            {
                return canStop;
            }
            set
            {
                canStop = value;
            }
        }
        #endregion IUnitController

        #region ISubscriber
        bool canStop = true;

        /// <summary>
        /// Button messages are read but cause no action here.
        /// </summary>
        public virtual void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Button:
                    ButtonKey key = parameters.Get<ButtonKey>(0);
                    break;

                // Keys 0 and 1 of the dictionary hold the x and z axes. TryGetValue writes 0 for a
                // missing key, so with canStop an absent or released axis stops the unit. Without
                // canStop the new values are applied only when one of them is nonzero, so
                // releasing all input keeps the last direction.
                case Message.Axis:
                    Dictionary<int, float> axisKeyX = parameters.Get<Dictionary<int, float>>(0);

                    if (canStop)
                    {
                        axisKeyX.TryGetValue(0, out axis.x);
                        axisKeyX.TryGetValue(1, out axis.z);
                    }
                    else
                    {

                        axisKeyX.TryGetValue(0, out axisX);
                        axisKeyX.TryGetValue(1, out axisZ);

                        if (axisX != 0 || axisZ != 0)
                        {
                            axis.x = axisX;
                            axis.z = axisZ;
                        }
                    }
                    return;
                // Turns on the horizontal plane toward the aimed point, covering 5 * deltaTime of
                // the remaining angle per call (about 8% at 60 frames per second). It then relays
                // the message to this controller's subscribers.
                case Message.Aiming:
                    Vector3 point = parameters.Get<Vector3>(0);
                    Vector3 lookDirection = point - transform.position;
                    lookDirection.y = 0;

                    transform.rotation = Quaternion.Slerp(transform.rotation,
                   Quaternion.LookRotation(lookDirection), 5 * Time.deltaTime);

                    Event(type, parameters);
                    break;

                case Message.Destroy:
                    SetControlled(false);
                    break;

                // After a respawn, only the locally owned unit regains control.
                case Message.Respawn:
                    if (IsMine)
                        SetControlled(true);
                    break;

                // A PController in the parameters means this unit is being taken over; anything
                // else releases it.
                case Message.Use:
                    if (parameters.Get<PController>(0) != null)
                        SetControlled(true);
                    else
                        SetControlled(false);
                    break;

                default: break;
            }
        }
        #endregion ISubscriber

        public void SetAxis(float x, float z)
        {
            axis.x = x;
            axis.z = z;
        }

        /// <summary>
        /// Zero input yields the zero field. For the owned unit the normalized input is rotated by
        /// the camera's yaw, so input is camera-relative; other units use the raw axis. Example:
        /// input (1,0,1) with camera yaw 90 normalizes to (0.707,0,0.707) and rotates to
        /// (0.707,0,-0.707). With Speed 6 it becomes (4.24,0,-4.24).
        /// </summary>
        protected virtual void CalculateMovement()
        {
            if (axis.x == 0 && axis.z == 0)
            {               
                movement = zero;
                return;
            }

            if (isMine)
            {
                movement = Quaternion.Euler(0, MainCamera.Transform.eulerAngles.y, 0) * axis.normalized;
            }
            else
                movement = axis;

            float cachedSpeed = speedSetting.current;

            movement.x *= cachedSpeed;
            movement.z *= cachedSpeed;
            movement.y = 0;
        }

        protected Clamper speedSetting;

        /// <summary>
        /// VelocityChange adds movement * deltaTime straight to the velocity, ignoring mass, so
        /// repeated calls accumulate speed.
        /// </summary>
        protected virtual void Move(float deltaTime)
        {
            CalculateMovement();

            Rigidbody.AddForce(movement * deltaTime, ForceMode.VelocityChange);
            CalculateVelocity();
        }
        protected virtual void CalculateVelocity()
        {
            velocity = movement;
        }

        protected virtual void Rotate(float deltaTime)
        {

        }

        protected virtual void Gravity(float deltaTime)
        {
        }

        IUnitController target;
        INetPlayer netPlayer;

        protected Transform transform;

        float axisX, axisZ;
        public Vector3 position;
        IMainCamera mainCamera;
        int frame;

        /// <summary>
        /// position is cached each frame for outside readers. Frames are counted only while an AI
        /// is present, and the AI updates on every fifth one (5, 10, 15 and so on).
        /// </summary>
        protected virtual void Update()
        {
            position = transform.position;

            if (aiIsNotNull)
            {
                frame++;

                if (frame % 5 == 0)
                {
                    ai.Update();
                }
            }

            if (findNear == false)
                return;

            if (StaticType.GameManager.Exists() == false)
                return;

            // The Targetting event fires only when the target changes. It carries the target's
            // Transform, or null when the target is lost.
            IUnitController target = StaticType.GameManager.Instance<IGameManager>().GetAngleTech(this);

            if (this.target != target)
            {
                this.target = target;
                this.Event(Message.Targetting, this.target == null ? null : this.target.Transform);
            }
        }
    }
}
