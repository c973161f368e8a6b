/*
 * Steers a boat-like rigidbody from input axis messages. Reaction stores horizontal and vertical
 * input, and FixedUpdate turns the hull toward that direction and pushes it forward until it
 * reaches the Speed setting. Turn, Speed and Accelerate come from the SettingsContainer found in
 * Start, which must also find a Rigidbody for FixedUpdate to work. Input subscription is decided
 * once in Start from isMine.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.AI;

namespace CyreLor
{
    public class ShipController : MonoBehaviour, IUnitController
    {
        #region Fields
        /// <summary>
        /// Target height used by Hover.
        /// </summary>
        [SerializeField]
        float height = 2;
        [SerializeField]
        private Vector3 axis;
        [SerializeField]
        bool isMine;
        #endregion Fields

        #region IPickupSender
        List<ISubscriber> subscribers;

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
        /// Null subscribers are rejected with a logged error, and duplicates are skipped.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }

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

        #endregion IPickupSender

        #region ISubscriber
        public string Description
        {
            get
            {
                return "[ShipController] " + name;
            }

            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Only axis messages are handled, and both the axis id and its value are read from the
        /// parameters. The stored value stays until another message replaces it, so the ship keeps
        /// steering while no new axis arrives.
        /// </summary>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Axis:
                    Axis axis = parameters.Get<Axis>(0);
                    switch (axis)
                    {
                        case Axis.Horizontal:
                            this.axis.x = parameters.Get<float>(0);
                            break;
                        case Axis.Vertical:
                            this.axis.z = parameters.Get<float>(0);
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

        #region IUnitController
        public IAI AI { get; set; }
        public Transform Transform
        {
            get
            {
                return transform;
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
        public string Name
        {
            get
            {
                return name;
            }

        }
        public void AddSubscriberToWeapons(ISubscriber subscriber)
        {
        }

        /// <summary>
        /// Setting true makes this the game manager's current unit, with no check that a game
        /// manager exists. It does not change the input subscription made in Start.
        /// </summary>
        public bool IsMine { get => isMine;
            set
            {
                isMine = value;
                if (isMine)
                    StaticType.GameManager.Instance<IGameManager>().SetCurrent(this);
            }
        }
        /// <summary>
        /// Start reassigns the field with GetComponent, so after Start this returns whatever
        /// component was found there.
        /// </summary>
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
        public int Team { get; set; }
        public IWeaponSwitcher WeaponSwitcher { get; set; }
        #endregion IUnitController

        /// <summary>
        /// Only the owned ship listens to global input; any other ship is removed as a subscriber.
        /// </summary>
        void Start()
        {
            rigidbody = GetComponent<Rigidbody>();
            settingsContainer = GetComponent<SettingsContainer>();

            if (IsMine)
                StaticType.Input.AddSubscriber(this);
            else
                StaticType.Input.RemoveSubscriber(this);
        }

        public void SetAxis(float x, float z)
        {
           
        }

        /// <summary>
        /// Acts only while there is input. LookRotation uses only the direction, so scaling axis by
        /// 10 does not change the target rotation. Turning needs a speed above 2, so the ship
        /// cannot spin in place. A thrust of Accelerate along the current forward is added only
        /// while speed is below the Speed setting: with Speed 10, a ship at 8 is pushed and one at
        /// 10 is not. Inside FixedUpdate, Time.deltaTime returns the fixed step.
        /// </summary>
        void FixedUpdate()
        {
            if (axis.magnitude > Mathf.Epsilon)
            {
                Quaternion targetRotation = Quaternion.LookRotation(axis * 10);

                if (rigidbody.velocity.magnitude > 2)
                {
                    rigidbody.MoveRotation(Quaternion.Slerp(transform.rotation,
                 targetRotation, Time.deltaTime * settingsContainer.GetSetting(SettingName.Turn).current));
                }

                if (rigidbody.velocity.magnitude < settingsContainer.GetSetting(SettingName.Speed).current)
                    rigidbody.AddForce(transform.forward * settingsContainer.GetSetting(SettingName.Accelerate).current);
            }
        }

        /// <summary>
        /// Casts a sphere of radius 2 up to 5 units downward. On a hit it applies a vertical force
        /// proportional to the measured height minus height, scaled by Accelerate; nothing is
        /// applied when nothing is hit.
        /// </summary>
        void Hover()
        {
            RaycastHit hit;

            if (Physics.SphereCast(transform.position, 2, -Vector3.up, out hit, 5, LayerMask.NameToLayer("Water")))
            {
                float heightDiference = transform.position.y - hit.point.y;

                Debug.LogError("height: " + heightDiference);
                rigidbody.AddForce(Vector3.up * (heightDiference - height) * settingsContainer.GetSetting(SettingName.Accelerate).current);
            }
        }

        private SettingsContainer settingsContainer;
        private Rigidbody rigidbody;
    }
}
