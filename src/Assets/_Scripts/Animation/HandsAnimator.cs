/*
 * Runs a first-person hands Animator and moves weapon modules between hand points during reload.
 * Reaction handles two messages. AnimationRequest fires a trigger named after the
 * HandsAnimationType. ModelInstantiated stores the weapon model and applies its animator
 * controller and parent offsets. The cage, bolt and left-hand methods are called by animation
 * events through HandsAnimatorEvents. EndReload notifies subscribers with AnimationResponse and
 * then puts the weapon back on the right-hand point. The module methods read weaponModel, so
 * ModelInstantiated must arrive before them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class HandsAnimator : MonoBehaviour, IAnimatorProcessor
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private Transform model;
        [SerializeField]
        private Transform cagePoint;
        [SerializeField]
        private Transform boltPoint;
        [SerializeField]
        private Transform rightPoint;
        [SerializeField]
        private Transform leftPoint;

        private IWeaponModel weaponModel;

        public string Description
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.AnimationRequest:
                    Play(parameters.Get<HandsAnimationType>(0));
                    break;
                case Message.ModelInstantiated:
                    weaponModel = parameters.Get<IWeaponModel>(0);
                    // The controller and the model offsets change only when the model supplies a
                    // controller. Otherwise the previous controller and model pose stay.
                    if(weaponModel.Controller != null)
                    {
                        animator.runtimeAnimatorController = weaponModel.Controller;

                        model.localPosition = weaponModel.ParentPosition;
                        model.localEulerAngles = weaponModel.ParentEulerAngles;
                    }
                    break;
            }
        }


        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if(subscribers==null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Null and duplicate subscribers are ignored, so each listed subscriber receives an
            // Event once per call.
            if(subscriber == null)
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
                // Subscribers are called in the order they were added, each with the same
                // parameters array.
                Subscribers[i].Reaction(message, parameters);
            }
        }

        private void Play(HandsAnimationType animationType)
        {
            if(animator == null)
            {
                return;
            }

            // The trigger name is the enum member name, so each HandsAnimationType value needs a
            // matching trigger in the controller. For example, Reload sets the trigger "Reload".
            string triggerName = animationType.ToString();
            animator.SetTrigger(triggerName);
        }

        public void SetCage()
        {
            IModule module = weaponModel.ModulesController.GetModule(ModuleSlot.Cage);

            if(module == null)
            {
                return;
            }

            // SetCage and SetBolt pass null to PutIntoPoint where GetCage and GetBolt pass a hand
            // point.
            module.PutIntoPoint(null);
        }


        public void ToLeftHand()
        {
            if(weaponModel == null)
            {
                return;
            }

            if(leftPoint == null)
            {
                return;
            }

            // Only the weapon Transform is reparented here. EndReload later returns the weapon to
            // the right-hand point through SetParent.
            weaponModel.Transform.SetParent(leftPoint);
        }

        public void PlayWeaponAnimation(string triggerName)
        {
            if (weaponModel.Animator != null)
            {
                weaponModel.Animator.SetTrigger(triggerName);
            }
        }

        public void GetCage()
        {
            IModule module = weaponModel.ModulesController.GetModule(ModuleSlot.Cage);

            if(module == null)
            {
                return;
            }

            // The cage point first takes the module's current world pose when the module asks for
            // it. A HandPointPattern, if present, then overrides the local pose, so the pattern
            // wins when both apply.
            if(module.MovePointToModule)
            {
                cagePoint.position = module.CurrentTransform.position;
                cagePoint.rotation = module.CurrentTransform.rotation;
            }

            if(module.HandPointPattern != null)
            {
                cagePoint.localPosition = module.HandPointPattern.localPosition;
                cagePoint.localEulerAngles = module.HandPointPattern.localEulerAngles;
            }

            module.PutIntoPoint(cagePoint);
        }

        public void StartReload()
        {
        }

        public void DropCage()
        {
            IModule module = weaponModel.ModulesController.GetModule(ModuleSlot.Cage);

            if (module == null)
            {
                return;
            }

            // Adding a Rigidbody puts the cage object under physics, so gravity starts acting on
            // it.
            module.CurrentTransform.gameObject.AddComponent<Rigidbody>();
        }

        public void GetBolt()
        {
            IModule module = weaponModel.ModulesController.GetModule(ModuleSlot.Bolt);

            if (module == null)
            {
                return;
            }

            // The bolt point is matched to the bolt's current pose before the bolt is put into it.
            boltPoint.position = module.CurrentTransform.position;
            boltPoint.rotation = module.CurrentTransform.rotation;

            module.PutIntoPoint(boltPoint);
        }

        public void SetBolt()
        {
            IModule module = weaponModel.ModulesController.GetModule(ModuleSlot.Bolt);

            if (module == null)
            {
                return;
            }

            module.PutIntoPoint(null);
        }

        public void EndReload()
        {
            // Subscribers hear AnimationType.Reload before the weapon is reparented and before the
            // bolt and cage are returned.
            Event(Message.AnimationResponse, AnimationType.Reload);

            weaponModel.SetParent(rightPoint, ModelPointType.FirstPerson);

            SetBolt();
            SetCage();
        }
    }
}
