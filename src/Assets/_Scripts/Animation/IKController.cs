/*
 * Applies IK goals on each IK pass, taken from the IK elements of a child model that match this
 * controller's IKType. Start and a ModelInstantiated message both refill the element list from a
 * model. The ikActive flag switches all goals on or off together. A Reload AnimationRequest turns
 * off the left-hand elements for three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// RequireComponent makes Unity add an Animator alongside this component, so the GetComponent
    /// fallback in Start finds one.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class IKController : MonoBehaviour, IIKController
    {
        [SerializeField]
        protected Animator animator;
        [SerializeField]
        private IKType type = IKType.ThirdPerson;
        [SerializeField]
        private bool ikActive;

        private List<IIKElement> elements;
        private List<IIKElement> Elements
        {
            get
            {
                if(elements == null)
                {
                    elements = new List<IIKElement>();
                }

                return elements;
            }
        }

        public string Description
        {
            get
            {
                return "[IKController] " + name;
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
                case Message.AnimationRequest:
                    Debug.Log("AnimationRequest");
                    HandsAnimationType animationStyle = parameters.Get<HandsAnimationType>(0);
                    if(animationStyle == HandsAnimationType.Reload)
                    {
                        StartCoroutine(ReloadingCoroutine(AvatarIKGoal.LeftHand));
                    }
                    break;
                case Message.ModelInstantiated:
                    Debug.Log("ModelInstantiated");
                    IModel model = parameters.Get<IModel>(0);
                    // A model with no IK elements leaves the previous list in place rather than
                    // clearing it.
                    if(model!= null && model.IKElements.Length > 0)
                    {
                        Elements.Clear();
                        Elements.AddRange(model.GetIKByType(type));
                    }
                    break;
            }
        }

        private IEnumerator ReloadingCoroutine(AvatarIKGoal goal)
        {
            // Only elements whose goal matches are switched. The list is read again after the
            // wait, so elements that a ModelInstantiated message put in during the three seconds
            // are also set active.
            for (int i = 0; i < Elements.Count; i++)
            {
                if(Elements[i].Goal == goal)
                {
                    Elements[i].Active = false;
                }
            }

            yield return new WaitForSeconds(3f);

            for (int i = 0; i < Elements.Count; i++)
            {
                if (Elements[i].Goal == goal)
                {
                    Elements[i].Active = true;
                }
            }
        }

        private void Start()
        {
            if(animator==null)
            {
                animator = GetComponent<Animator>();
            }

            IModel model = GetComponentInChildren<IModel>();
            if (model != null && model.IKElements.Length > 0)
            {
                Elements.Clear();
                Elements.AddRange(model.GetIKByType(type));
            }
        }

        /// <summary>
        /// Unity calls OnAnimatorIK only for Animator layers with IK Pass enabled. Every element
        /// with a target is written on each pass, so turning ikActive off zeroes all their weights.
        /// </summary>
        private void OnAnimatorIK()
        {
            if(animator == null)
            {
                return;
            }

            for (int i = 0; i < Elements.Count; i++)
            {
                Elements[i].Enable(animator, ikActive);
            }
        }
    }
}
