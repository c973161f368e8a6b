/*
 * Drives an Animator that uses only a hashed Speed_f float and the root rotation. Move writes the
 * speed, Aim turns the root toward a point measured from the PController position, and every other
 * IAnimatorLogic call does nothing. The AnimatorSystemBase overload of Init caches the Animator,
 * root, controller and turn rate, and the PController overload can replace the controller later.
 * Aim needs a controller from one of the two overloads.
 */
using UnityEngine;

namespace CyreLor
{
    public class AnimatorSimplePack : IAnimatorLogic
    {
        private AnimatorSystemBase animatorSystemBase;

        private Animator animator;
        private Transform root;
        private float angularSpeed;

        private float oldDirection = 0f;
        private float oldSpeed = 0f;

        private int hashSpeed;
        private int hashBodyF;

        private PController pController;

        private Vector3 direction;
        private Vector3 position;
        private Quaternion rotation;

        public void Init(AnimatorSystemBase animatorSystemBase, params object[] paramters)
        {
            this.animatorSystemBase = animatorSystemBase;

            animator = animatorSystemBase.Animator;
            root = animatorSystemBase.Root;

            pController = paramters.Get<PController>(0);

            angularSpeed = paramters.Get<float>(0);

            // Hashing the name once lets Move set the parameter by integer id instead of by string
            // on each call.
            hashSpeed = Animator.StringToHash("Speed_f");
        }

        public void Init(PController pController)
        {
            this.pController = pController;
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

        public void SetWeapon(int weapon)
        {
            return;
        }

        public void Crouch(bool value)
        {
            return;
        }

        public void Reload(bool value)
        {
            return;
        }

        public void Respawn()
        {
            return;
        }

        public void Death()
        {
            return;
        }

        public void Hit()
        {
            return;
        }

        public void Move(Vector3 direction, float speed)
        {
            // Returning early when the speed matches the last value avoids writing the same float
            // every frame. oldSpeed starts at 0, so a first call with speed 0 writes nothing.
            if(speed == oldSpeed)
            {
                return;
            }

            oldSpeed = speed;

            animator.SetFloat(hashSpeed, speed);
        }

        public void Jump(int jumpState)
        {
            return;
        }

        public void Aim(Vector3 point)
        {
            position = pController.position;

            // Only x and z are written. The direction field's y is never set and stays 0, so
            // LookRotation turns the root around the vertical axis without pitching it.
            direction.x = point.x - position.x;
            direction.z = point.z - position.z;

            root.rotation = Quaternion.Slerp(root.rotation, Quaternion.LookRotation(direction), angularSpeed * Time.deltaTime);
        }
    }
}
