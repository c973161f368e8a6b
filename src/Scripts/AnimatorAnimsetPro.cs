/*
 * Drives one Animator's parameters for a rifle animation set, as the logic object that
 * AnimatorSystemBase creates and calls with animation requests it has already unpacked. Init must
 * run before the methods that set parameters, because they read the animator and root captured
 * there. Movement and aiming become angles and local axes relative to the root's facing. Hits
 * pulse a bool through a coroutine started on the base component.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor
{
	public class AnimatorAnimsetPro : IAnimatorLogic
	{
		private AnimatorSystemBase animatorSystemBase;

		private Animator animator;

		private Transform root;

        private Transform aimingPoint;

		private Vector3 point;

        private float vertical;

        /// <summary>
        /// Ignores the extra parameters and takes the animator, root and aiming point from the
        /// base's properties, which fall back to own or child components when unset.
        /// </summary>
        public void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters)
		{
			this.animatorSystemBase = animatorSystemBase;
			this.animator = animatorSystemBase.Animator;
			this.root = animatorSystemBase.Root;
            this.aimingPoint = animatorSystemBase.AimingPoint;
		}

        public void Init(PController pController)
        {
        }

        public void Climb(bool enable, float direction)
        {
		}

		public void State(int state)
		{
		}

        public void Shoot(int state)
		{
		}

		public void Grenade(int state)
		{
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
            animator.SetBool("IsReload", value);
		}

		public void Respawn()
		{
            animator.SetBool("IsDead", false);
		}

		public void Hit()
		{
           // The coroutine runs on the base MonoBehaviour because this class is not one; IsHit1
           // stays true for 0.2 seconds.
           animatorSystemBase.StartCoroutine(SetAnimatorBoolOnTime("IsHit1", .2f));
		}

		IEnumerator SetAnimatorBoolOnTime(string value, float timer)
		{
			animator.SetBool(value, true);
			yield return new WaitForSeconds(timer);
			animator.SetBool(value, false);
		}

		public void Aim(Vector3 point)
		{
            this.point = point;

            float horAimAngle = ExtensionMethods.AngleSigned(root.forward, point - root.position, Vector3.up);
            vertical = ExtensionMethods.AngleSigned(root.forward, point - root.position, root.right);

            animator.SetFloat("HorAimAngle", horAimAngle);
        }

        public void Move(Vector3 direction, float speed)
		{
            direction.y = 0;

            float angle = -ExtensionMethods.AngleSigned(root.forward, direction, Vector3.up);
            animator.SetFloat("InputMagnitude", speed);
            animator.SetFloat("InputAngle", angle);
            // Example with an unrotated root: a world direction of (1, 0, 0) stays (1, 0, 0)
            // locally, so Horizontal is 1 and Vertical is 0.
            Vector3 dir = root.InverseTransformDirection(direction);

            animator.SetFloat("Horizontal", dir.x);
			animator.SetFloat("Vertical", dir.z);
            
			// Speed of 0.05 or below counts as stopped: the angle goes to WalkStopAngle and
			// IsStopRU becomes true.
			if (speed > 0.05f)
			{
                animator.SetFloat("WalkStartAngle", angle);
			}
			else
			{
                animator.SetFloat("WalkStopAngle", angle);
			}
			animator.SetBool("IsStopRU", speed <= 0.05f);
		}

		public void Death()
		{
            animator.SetBool("IsDead", true);
		}

		public void Jump(int jumpState)
		{
            animator.SetTrigger("Jump");
		}
	}
}
