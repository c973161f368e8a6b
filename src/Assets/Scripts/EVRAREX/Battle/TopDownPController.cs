/*
 * Moves a top-down character by setting its rigidbody velocity and shows it through a separate
 * smoothed transform. Start caches references, builds the interpolator (a root GameObject that
 * takes the model as its child) and hands itself to the animator system. Each frame Update moves
 * the character, passes the movement and input strength to the animator, and aims it along the
 * current velocity. Meanwhile the interpolator eases toward the physics position on x and z.
 */
using UnityEngine;
using UnityEngine.AI;

namespace CyreLor
{
    public class TopDownPController : PController, IAnimatorHandler
    {
        [SerializeField]
        private Transform direction;

        [SerializeField]
        private CharacterController characterController;
        private Vector3 aim;
        private Transform interpolator;
        private Vector3 interpolatorPosition;

        public override bool IsMine { get => isMine; set => isMine = value; }

        protected CharacterController CharacterController
        {
            get
            {
                // On first access this adds a CharacterController sized as a 3-unit capsule
                // centred 1.5 up. It also disables the existing CapsuleCollider and makes the
                // rigidbody kinematic.
                if (characterController == null)
                {
                    characterController = gameObject.GetOrAdd<CharacterController>();
                    characterController.center = Vector3.up * 1.5f;
                    characterController.height = 3;
                    characterController.radius = 1f;

                    GetComponent<CapsuleCollider>().enabled = false;

                    Rigidbody.isKinematic = true;
                }

                return characterController;
            }
        }

        protected override void Start()
        {
            if (direction == null && transform != null)
                direction = transform;

            // Cached before Interpolator is used, since Move writes its velocity.
            this.rigidbody = GetComponent<Rigidbody>();

            // Reading Interpolator creates it and moves the model into it; the cached position is
            // the starting point for the easing in Move.
            Interpolator.transform.position = gameObject.transform.position;
            interpolatorPosition = interpolator.position;

            if ( AnimatorSystem != null )
            {
                AnimatorSystem.PController = this;
                AnimatorSystem.InitSimple(this);
            }

            base.Start();
        }

        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);

            // The interpolator is a separate root object, so it is not removed along with this one
            // and has to be destroyed here.
            if (interpolator != null) Destroy(interpolator.gameObject);
        }

        protected override void Update()
        {
            base.Update();

            var deltaTime = Time.deltaTime;

            Move(deltaTime);
            Gravity(deltaTime);

            var magnitute = GetSqrMagniture(axis);
            // Below the minimum speed setting the animation strength is capped at 0.4; otherwise
            // the squared input magnitude is passed unchanged.
            animatorSystem.Move(movement, speedSetting.current < speedSetting.min ? Mathf.Min(magnitute, 0.4f) : magnitute);

            // Aim updates only while moving, so a stopped character keeps its last facing. The aim
            // point is one velocity step ahead: position (2, 0, 3) with velocity (1, 0, 0) aims at
            // x 3, z 3.
            if (GetSqrMagniture(velocity) > 0)
            {
                aim.x = position.x + velocity.x;
                aim.z = position.z + velocity.z;
                animatorSystem.Aim(aim);
            }
        }

        /// <summary>
        /// Squared length on the ground plane only, with y ignored, so (3, 5, 4) gives 25.
        /// </summary>
        private float GetSqrMagniture(Vector3 vector)
        {
            var ax = vector.x;
            var az = vector.z;
            return ax * ax + az * az;
        }

        protected override void Gravity(float deltaTime)
        {
            // Gravity does nothing for this controller.
            return;
        }

        public Transform Interpolator
        {
            get
            {
                if (interpolator == null)
                {
                    interpolator = new GameObject("interpolator").transform;
                    interpolator.position = gameObject.transform.position;

                    Model.transform.SetParent(interpolator, false);
                    Model.transform.localPosition = Vector3.zero;

                    if ( IsMine )
                    {
                        // Only the owning player's interpolator gets a sphere collider of radius
                        // 3.5 on the PlayerObstacle layer.
                        interpolator.gameObject.AddComponent<SphereCollider>().radius = 3.5f;
                        interpolator.gameObject.layer = LayerMask.NameToLayer("PlayerObstacle");
                    }
                }

                return interpolator;
            }
        }

        public override GameObject Model => this.ColliderInfo.Model;

        protected override void Move(float deltaTime)
        {
            CalculateMovement();

            movement.y = 0;
            
            // Vertical movement is dropped before it becomes the rigidbody velocity.
            rigidbody.velocity = movement;

            // Moves the visual position 5 times deltaTime of the way to the physics position each
            // frame on x and z; its y stays where it was set.
            interpolatorPosition.x = Mathf.LerpUnclamped(interpolatorPosition.x, position.x, deltaTime * 5);
            interpolatorPosition.z = Mathf.LerpUnclamped(interpolatorPosition.z, position.z, deltaTime * 5);
            interpolator.position = interpolatorPosition;

            // The stored velocity feeds the aim point and the squared-magnitude check in Update.
            velocity.x = movement.x;
            velocity.z = movement.z;
        }
    }
}
