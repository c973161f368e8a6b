/*
 * Maps IAnimatorLogic calls onto an Animator that has climb, state, shoot, air, crouch, reload,
 * hit, death and movement parameters, and rotates the root toward an aim point. Init caches the
 * Animator, root and turn rate from AnimatorSystemBase and must run before any other call. The
 * PController overload does nothing.
 */
using UnityEngine;

namespace CyreLor
{
    public class AnimatorToonSoldiers : IAnimatorLogic
    {
        private AnimatorSystemBase animatorSystemBase;

        private Animator animator;
        private Transform root;
        private float angularSpeed;

        private float oldDirection = 0f;

        public void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters)
        {
            this.animatorSystemBase = animatorSystemBase;

            animator = animatorSystemBase.Animator;
            root = animatorSystemBase.Root;
            angularSpeed = paramters.Get<float>(0);
        }

        public void Init(PController pController)
        {
            return;
        }

        public void Climb(bool enable, float direction)
        {
            animator.SetBool("Climb", enable);
            animator.SetFloat("ClimbDirection", direction);
        }

        public void State(int state)
        {
            animator.SetInteger("State", state);
        }

        public void Shoot(int state)
        {
            animator.SetInteger("ShootState", state);
        }

        public void Grenade(int state)
        {
            animator.SetTrigger("Grenade");
        }

        public void SetWeapon(int weapon)
        {
            animator.SetInteger("WeaponClass", 1);
        }

        public void Crouch(bool value)
        {
            animator.SetBool("Crouch", value);
        }

        public void Reload(bool value)
        {
            animator.SetTrigger("Reload");
        }

        public void Respawn()
        {
            // Respawn writes -1 to the Death float, below the 0 to 4 range that Death picks from.
            animator.SetFloat("Death", -1f);
        }

        public void Death()
        {
            // Random.Range with int arguments excludes the maximum, so the value is a whole number
            // from 0 to 4, stored as a float.
            float value = Random.Range(0, 5);
            Debug.LogFormat(root, "Death: {0}", value);
            animator.SetFloat("Death", value);
        }

        public void Hit()
        {
            animator.SetTrigger("Hit");
        }

        public void Move(Vector3 direction, float speed)
        {
            // Normalize runs before y is cleared, so a direction with a vertical part keeps a
            // horizontal length below 1. For example, (0,1,1) becomes about (0,0,0.71).
            direction.Normalize();
            direction.y = 0f;

            animator.SetFloat("Speed", speed);

            animator.SetFloat("Vertical", direction.z);

            // When z is below -0.1 the factor is -1 and Horizontal is mirrored. For example,
            // direction (0.6,0,-0.8) gives Vertical -0.8 and Horizontal -0.6. When z is within
            // ±0.1, x is passed through unchanged.
            float afterSings = Mathf.Abs(direction.z) > 0.1f ? Mathf.Sign(direction.z) : 1f;

            animator.SetFloat("Horizontal", direction.x * afterSings);
        }

        public void Jump(int jumpState)
        {
            animator.SetInteger("AirState", jumpState);
        }

        public void Aim(Vector3 point)
        {
            Vector3 aimPosition = point - root.position;
            aimPosition.y = 0f;

		    root.rotation = Quaternion.Slerp(root.rotation, Quaternion.LookRotation(aimPosition), angularSpeed * Time.deltaTime);
        }
    }
}
