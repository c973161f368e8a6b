/*
 * Moves a character by setting its rigidbody velocity from input axes. The speed comes from a
 * state machine of Idle, Walk, Run and Sprint, driven by the Sprint and Walk buttons and by
 * forward input. When owned, it listens to global input and the main camera. It relays axis and
 * button messages and SpeedChanged events to its own subscribers, such as the animation handler,
 * and applies the aimed yaw as the body rotation in FixedUpdate. Start must run before any state
 * change, since speeds are read from the SettingsContainer cached there.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.AI;

namespace CyreLor
{
    public class SimpleController : MonoBehaviour, IUnitController, ISender, ISubscriber
    {
        #region Fields
        [SerializeField]
        private Vector3 axis;
        [SerializeField]
        float gravityForce = 250;

        #endregion Fields

        #region IUnitController
        public IAI AI { get; set; }
        /// <summary>
        /// Owned units become the current unit when a game manager exists. Non-owned units
        /// subscribe to an ISync component, if present, to receive its messages.
        /// </summary>
        public bool IsMine
        {
            get
            {
                return isMine;
            }

            set
            {
                isMine = value;

                if (isMine)
                {
                    if (StaticType.GameManager.Exists())
                        StaticType.GameManager.Instance<IGameManager>().SetCurrent(this);
                }
                else
                {
                    if (GetComponent<ISync>() != null)
                        GetComponent<ISync>().AddSubscriber(this);
                }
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

        public bool AIEnabled { get; set; }

        public void SetAxis(float x, float z)
        {
           
        }
       
        [SerializeField]
        SpeedState currentState;
        /// <summary>
        /// State to return to when sprinting ends; Run by default.
        /// </summary>
        SpeedState lastState = SpeedState.Run;

        private SpeedState CurrentState
        {
            get
            {
                return currentState;
            }

            // Setting the same state does nothing. SpeedChanged is raised before Speed is updated,
            // so listeners get the new state together with the previous speed. Example: Run to
            // Walk sends Walk with the run speed, then Speed becomes the Speed setting's min.
            set
            {
                if (currentState == value)
                    return;

                currentState = value;

                Event(Message.SpeedChanged, CurrentState, Speed);

                Speed = GetSpeed();                
            }
        }
        public int Team { get; set; }
        private float Speed { get => speed; set => speed = value; }

        private SettingsContainer settingsContainer;
        private Rigidbody rigidbody;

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

        /// <summary>
        /// Reads the settingsContainer field cached in Start, so it must not run before Start. Idle
        /// gives 0, Run the setting's current, Walk its min and Sprint its Max.
        /// </summary>
        private float GetSpeed()
        {
            switch (CurrentState)
            {
                case SpeedState.Idle:
                    return 0;
                case SpeedState.Run:
                    return settingsContainer.GetSetting(SettingName.Speed).current;

                case SpeedState.Walk:
                    return settingsContainer.GetSetting(SettingName.Speed).min;

                case SpeedState.Sprint:
                    return settingsContainer.GetSetting(SettingName.Speed).Max;

                default:
                    return 0;
            }
        }
        #endregion IUnitController

        #region ISender
        List<ISubscriber> subscribers;
        [SerializeField]
        private bool isMine;
        private float speed;

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        /// <summary>
        /// Null subscribers are ignored silently, and duplicates are skipped.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
                return;

            if (Subscribers.Contains(subscriber))
                return;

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
        #endregion ISender

        #region ISubscriber
        public string Description
        {
            get
            {
                return "[SimpleController] " + name;
            }

            set
            {
                name = value;
            }
        }

        bool sprinted;
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                // Disabling the component stops FixedUpdate, so the body is no longer driven.
                case Message.Destroy:
                    enabled = false;
                    break;
                // The aim ray is flattened to the horizontal plane, and a vertical ray, which
                // flattens to zero, is ignored. The result is applied later in FixedUpdate.
                case Message.Aiming:
                    Ray ray = parameters.Get<Ray>(0);
                    Vector3 lookDirection = ray.direction;
                    lookDirection.y = 0;
                    if (lookDirection != Vector3.zero)
                        requiredRotation = Quaternion.LookRotation(lookDirection);
                    break;
                case Message.Axis:
                    // Forwarded before handling so subscribers such as the animation handler see
                    // every axis message; button messages are forwarded the same way.
                    Event(message, parameters);
                    Axis axis = parameters.Get<Axis>(0);
                    switch (axis)
                    {
                        case Axis.Horizontal:
                            this.axis.x = parameters.Get<float>(0);
                            break;

                        case Axis.Vertical:

                            this.axis.z = parameters.Get<float>(0);

                            // Forward input below 0.1 ends a sprint by restoring lastState, and
                            // forward input of 0.1 or more resumes the sprint while the button is
                            // still held. Example: with sprint held, z drops to 0 and Run returns,
                            // then z rises to 1 and Sprint comes back.
                            if (this.axis.z < 0.1f)
                            {
                                if (CurrentState == SpeedState.Sprint)
                                    CurrentState = lastState;
                            }
                            else
                            {
                                if (sprinted)
                                    CurrentState = SpeedState.Sprint;
                            }
                            break;

                        default:
                            break;
                    }
                    break;

                case Message.Button:
                    Event(message, parameters);

                    ButtonKey key = parameters.Get<ButtonKey>(0);

                    switch (key)
                    {
                        case ButtonKey.Sprint:

                            ButtonMode sprintKeyMode = parameters.Get<ButtonMode>(0);

                            switch (sprintKeyMode)
                            {
                                // The state before pressing is remembered for the release. Sprint
                                // starts at once only if forward input exceeds 0.1; otherwise the
                                // Vertical axis starts it later.
                                case ButtonMode.Down:
                                    sprinted = true;
                                    lastState = CurrentState;

                                    if (this.axis.z > 0.1f)
                                    {
                                        CurrentState = SpeedState.Sprint;
                                    }
                                    break;
                                case ButtonMode.Up:
                                    sprinted = false;
                                    CurrentState = lastState;
                                    break;
                                default:
                                    break;
                            }
                            break;

                        case ButtonKey.Walk:
                            ButtonMode mode = parameters.Get<ButtonMode>(0);

                            // Each press toggles between Walk and Run, and from Idle it goes to
                            // Walk. Presses are ignored while sprinting.
                            if (mode == ButtonMode.Down)
                            {
                                if (CurrentState != SpeedState.Sprint)
                                    CurrentState = (CurrentState == SpeedState.Walk) ?
                                        SpeedState.Run : SpeedState.Walk;
                            }
                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion ISubscriber
        public Transform Transform { get { return transform; } }
        public string Name { get { return name; } }

        /// <summary>
        /// Looked up with GetComponent on each access.
        /// </summary>
        public IWeaponSwitcher WeaponSwitcher { get { return GetComponent<IWeaponSwitcher>(); } }

        public void AddSubscriberToWeapons(ISubscriber subscriber)
        {
           
        }

        /// <summary>
        /// The animation handler is given this as its sender and added as a subscriber, so it hears
        /// forwarded input and SpeedChanged. Input and camera subscriptions follow IsMine as it
        /// stands at this point. Speed is set again after the state because the setter does nothing
        /// when the serialized state is already Run, which would leave Speed at 0.
        /// </summary>
        void Start()
        {
            requiredRotation = transform.rotation;
            rigidbody = GetComponent<Rigidbody>();
            settingsContainer = GetComponent<SettingsContainer>();
            animationHandler = GetComponent<IAnimatorHandler>();
            if (animationHandler != null)
                animationHandler.SetSender(this);

            mainCamera = StaticType.MainCamera.Instance<IMainCamera>();

            if (IsMine)
            {
                mainCamera.AddSubscriber(this);
                StaticType.Input.AddSubscriber(this);
            }
            else
            {
                mainCamera.RemoveSubscriber(this);
                StaticType.Input.RemoveSubscriber(this);
            }

            if (animationHandler != null)
                AddSubscriber(animationHandler);

            CurrentState = SpeedState.Run;
            Speed = GetSpeed();
        }

        /// <summary>
        /// Unsubscribes from both sources whatever IsMine was. mainCamera is assigned in Start.
        /// </summary>
        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
            mainCamera.RemoveSubscriber(this);
        }

        IMainCamera mainCamera;
        IAnimatorHandler animationHandler;
        Quaternion requiredRotation;

        /// <summary>
        /// Input is converted to world space relative to the body. While sprinting with input, the
        /// target rotation turns toward the input direction taken relative to itself, and the body
        /// moves straight forward. Backward input runs at 80 percent: Speed 5 with z = -1 gives 4.
        /// The whole velocity, including its vertical part, is replaced each physics step.
        /// </summary>
        void FixedUpdate()
        {
            Vector3 move = transform.TransformDirection(axis.normalized);

            if (CurrentState == SpeedState.Sprint)
            {
                if (axis != Vector3.zero)
                {
                    requiredRotation = Quaternion.LookRotation(requiredRotation * axis.normalized);
                    move = transform.forward; 
                }
            }

            var speed = Speed;

            if (axis.z < 0)
                speed *= 0.8f;

            rigidbody.velocity = move * speed;
            rigidbody.MoveRotation(requiredRotation);
        }
    }
}
