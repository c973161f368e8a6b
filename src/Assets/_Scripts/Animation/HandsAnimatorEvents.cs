/*
 * Relays Animator animation-event calls on this object to a HandsAnimator set in the inspector, so
 * clips can drive reload steps such as taking and returning the cage and bolt. Each relay except
 * StartReload returns quietly when no HandsAnimator is assigned. StartReload only logs, and most
 * of the others also log the call with this object's name.
 */
using UnityEngine;

namespace CyreLor
{
    public class HandsAnimatorEvents : MonoBehaviour
    {
        [SerializeField]
        private HandsAnimator handsAnimator;

        public void GetCage()
        {
            if(handsAnimator == null)
            {
                return;
            }

            handsAnimator.GetCage();
        }

        public void SetCage()
        {
            if (handsAnimator == null)
            {
                return;
            }

            handsAnimator.SetCage();
        }

        public void ToLeftHand()
        {
            if(handsAnimator == null)
            {
                return;
            }

            Debug.LogFormat(this, "To Left Hand: {0}", name);

            handsAnimator.ToLeftHand();
        }

        /// <summary>
        /// The string comes from the animation event and is passed on as a trigger name for the
        /// weapon's own Animator.
        /// </summary>
        public void PlayWeaponAnimation(string triggerName)
        {
            if (handsAnimator == null)
            {
                return;
            }

            Debug.LogFormat(this, "PlayWeaponAnimation: {0}", triggerName); 
            handsAnimator.PlayWeaponAnimation(triggerName);
        }

        public void StartReload()
        {
            Debug.LogFormat(this, "Start reload: {0}", name);
        }

        public void GetBolt()
        {
            // GetBolt, SetBolt and DropCage log before the null check, so their message appears
            // even when nothing is relayed.
            Debug.LogFormat(this, "Get Bolt: {0}", name);
            if (handsAnimator == null)
            {
                return;
            }
            handsAnimator.GetBolt();
        }

        public void SetBolt()
        {
            Debug.LogFormat(this, "Set Bolt: {0}", name);
            if (handsAnimator == null)
            {
                return;
            }
            handsAnimator.SetBolt();
        }

        public void DropCage()
        {
            Debug.LogFormat(this, "Get Bolt: {0}", name);
            if (handsAnimator == null)
            {
                return;
            }
            handsAnimator.DropCage();
        }

        public void EndReload()
        {
            if (handsAnimator == null)
            {
                return;
            }
            // EndReload logs only after the null check, unlike the bolt and cage relays.
            Debug.LogFormat(this, "End reload: {0}", name);
            handsAnimator.EndReload();
        }
    }
}
