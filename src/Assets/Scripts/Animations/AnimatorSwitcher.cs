/*
 * Sets a weapon-class integer on a child Animator when a matching message arrives. While enabled,
 * the component is subscribed to the Entities sender. Reaction filters on the configured Message,
 * ignores WeaponClass.None, and starts a coroutine that waits for the Animator to initialize
 * before writing the value. A new message stops any pending coroutine, so only the latest weapon
 * class is applied.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

using ExtensionsBase = CyreLor.ExtensionsBase;

namespace CyreLor
{
    public class AnimatorSwitcher : MonoBehaviour, ISubscriber
    {
        [SerializeField]
        private Message message = Message.None;

        [SerializeField]
        private string weaponParameter = "WeaponClass";

        [SerializeField]
        private Animator animator;

        private Coroutine animatorCoroutine;

        public void Init(Message message, string weaponParameter)
        {
            this.Message = message;
            this.weaponParameter = weaponParameter;
            // Init replaces the inspector-assigned Animator with the first one found in the
            // children.
            animator = GetComponentInChildren<Animator>();
        }

        public Message Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
            }
        }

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
            if (message != this.message)
            {
                return;
            }
            WeaponClass weapon = parameters.Get<WeaponClass>(0);
            if (weapon == WeaponClass.None)
            {
                return;
            }
            // Unity cannot start a coroutine on an inactive GameObject, so the object is activated
            // first.
            gameObject.SetActive(true);
            if (animatorCoroutine != null)
            {
                StopCoroutine(animatorCoroutine);
            }
            animatorCoroutine = StartCoroutine(WaitForAnimator(weapon));
        }
        void Start()
        {
        }
        IEnumerator WaitForAnimator(WeaponClass value)
        {
            while (!animator.isInitialized)
            {
                yield return null;//check every frame
            }
            yield return null;

            ColoredDebug.Log(transform.parent.name + " set WeaponClass: " + value, this, RichColor.Lightblue);
            // The enum is written as its integer value, so the Animator's integer parameter must
            // use the same numbering as WeaponClass.
            animator.SetInteger(weaponParameter, (int)value);
        }
        private void OnEnable()
        {
            ExtensionsBase.AddSubscriber(StaticType.Entities, this);
        }

        private void OnDisable()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.Entities, this);
        }
    }
}
