/*
 * Keeps a character's held weapon model in sync with a weapon id and relays attack effects to
 * listeners. SetWeaponId replaces the model under weaponPoint. Around that swap it detaches the
 * old model's effect and sound settings, announces the new model, then subscribes the new model's
 * settings. Attack then sends effect and sound requests to whoever is currently subscribed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class WeaponSync : MonoBehaviour, IWeaponSync
    {
        #region FIELDS

        [SerializeField]
        private WeaponPoint weaponPoint;

        private List<ISubscriber> subscribers;
        /// <summary>
        /// Id of the model now shown. The -1 start makes the first SetWeaponId with a real id go
        /// through.
        /// </summary>
        private int currentWeapon = -1;
        #endregion FIELDS

        #region METHODS

        #region INTERFACES

        #region IWeaponSync

        public string Description { get => "[WeaponSync] " + name; set => name = value; }

        #region ISender

        /// <summary>
        /// Created on first access, so Event and Add work before any subscriber exists.
        /// </summary>
        public List<ISubscriber> Subscribers { get => subscribers != null ? subscribers : subscribers = new List<ISubscriber>(); }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Null checks matter because the component lookups in SetWeaponId may find nothing.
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

        public void RemoveSubscriber(ISubscriber subscriber) { Subscribers.Remove(subscriber); }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        #endregion ISender

        #region ISubscriber

        public void Reaction(Message message, params object[] parameters) { }

        #endregion ISubscriber

        #region IWeaponSync
        /// <summary>
        /// The effect request is sent before the sound request. Both use the Shot target and go to
        /// all current subscribers.
        /// </summary>
        public virtual void Attack()
        {
            Event(Message.EffectRequest, EffectTarget.Shot);
            Event(Message.SoundRequest, EffectTarget.Shot);
        }

        public virtual void SetWeaponId(int id)
        {
            // Repeating the current id does nothing, so the model is not rebuilt.
            if (currentWeapon == id)
            {
                return;
            }

            if (weaponPoint == null)
            {
                Debug.LogErrorFormat(this, "{0} has not point for weapon!", name);
                return;
            }

            // Id lookup goes through the global entities container. An unknown id leaves
            // currentWeapon and the model unchanged.
            IWeaponEntity weaponEntity = StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(id);
            if (weaponEntity == null)
            {
                Debug.LogErrorFormat(this, "Entity id '{0}' was not found!", id);
                return;
            }

            // The IK controller on this object is added on each call. AddSubscriber drops it when
            // it is already listed.
            AddSubscriber(GetComponent<IIKController>());

            currentWeapon = id;
            // The settings under weaponPoint are removed before the new model is made and found
            // again after it. The subscriber list therefore follows whichever model sits there at
            // the end.
            RemoveSubscriber(weaponPoint.GetComponentInChildren<IEffectSettings>());
            RemoveSubscriber(weaponPoint.GetComponentInChildren<ISoundSettings>());
            // Subscribers already in the list, such as the IK controller, receive the new model
            // instance.
            Event(Message.ModelInstantiated, weaponPoint.InstantiateModel(weaponEntity));
            AddSubscriber(weaponPoint.GetComponentInChildren<IEffectSettings>());
            AddSubscriber(weaponPoint.GetComponentInChildren<ISoundSettings>());
        }
        #endregion IWeaponSync
        #endregion IWeaponSync
        #endregion INTERFACES

        #endregion METHODS
    }
}
