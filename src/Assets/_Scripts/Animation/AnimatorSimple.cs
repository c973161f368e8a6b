/*
 * Drives a basic Animator through the IAnimatorLogic calls. Crouch, reload, death, hit and jump
 * map to named Animator parameters, Move feeds speed and a signed turn angle, and Aim turns the
 * root toward a point. Init must run first, because it caches the Animator, the root Transform and
 * the turn rate from the owning AnimatorSystemBase. The climb, state, shoot, grenade and
 * controller-init calls do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class AnimatorSimple : IAnimatorLogic
    {
        private AnimatorSystemBase animatorSystemBase;

        private Animator animator;
        private Transform root;
        private float angularSpeed;

        public void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters)
        {
            this.animatorSystemBase = animatorSystemBase;

            animator = animatorSystemBase.Animator;
            root = animatorSystemBase.Root;
            // The first extra parameter is the turn rate that Aim uses as a Slerp factor per
            // second.
            angularSpeed = paramters.Get<float>(0);
        }

        public void Init(PController pController)
        {
            return;
        }

        public void Climb(bool enable, float direction)
        {
            return;
        }

        public void State(int state)
        {
            return;
        }

        public void Shoot(int state)
        {
            return;
        }

        public void Grenade(int state)
        {
            return;
        }

        public void Crouch(bool value)
        {
            animator.SetBool("Crouch", value);
        }

        public void SetWeapon(int weapon)
        {
            animator.SetInteger("WeaponClass", 1);
        }

        public void Reload(bool value)
        {
            animator.SetBool("IsReload", value);
        }

        public void Respawn()
        {
            animator.SetBool("Dead", false);
        }

        public void Death()
        {
            animator.SetBool("Dead", true);
        }

        public void Hit()
        {
            // This class is not a MonoBehaviour, so the coroutine runs on the AnimatorSystemBase.
            // The Hit bool stays true for 0.2 seconds.
            animatorSystemBase.StartCoroutine(SetAnimatorBoolOnTime("Hit", 0.2f));
        }

        public void Aim(Vector3 point)
        {
            Vector3 aimPosition = point - root.position;
            // Clearing y keeps the look rotation on the horizontal plane. With angularSpeed 10 at
            // 60 fps, each frame covers about a sixth of the remaining angle.
            aimPosition.y = 0f;

		    root.rotation = Quaternion.Slerp(root.rotation, Quaternion.LookRotation(aimPosition), angularSpeed * Time.deltaTime);
        }

        public void Move(Vector3 direction, float speed)
        {
            direction.y = 0f;
            float angle = root.forward.AngleSigned(direction, Vector3.up);
            animator.SetFloat("Speed", speed);
            // AngleMovement changes only above 0.1 speed, so on a near-stop the last angle stays
            // in the Animator.
            if(speed > 0.1f)
            {
                animator.SetFloat("AngleMovement", angle);
            }
            
        }

        /// <summary>
        /// Sets the bool, waits the given seconds, then clears it. A second call inside the window
        /// starts its own timer, and the first timer to end clears the flag.
        /// </summary>
        IEnumerator SetAnimatorBoolOnTime(string value, float timer)
        {
            animator.SetBool(value, true);
            yield return new WaitForSeconds(timer);
            animator.SetBool(value, false);
        }

        public void Jump(int jumpState)
        {
            animator.SetTrigger("Jump");
        }
    }
}
