/*
 * Vehicle controller on top of PController. CalculateMovement turns the input axis into forward
 * movement scaled by the Speed setting, and CalculateVelocity reads the Rigidbody's velocity.
 * Gravity raycasts to the ground and stores pitch and roll corrections in anglesRotation x and z.
 * Rotate writes the yaw into y, applies all three through transform.Rotate, and turns the steer
 * wheels. In tank mode the vehicle turns in place and can steer at any speed.
 */
using UnityEngine;

namespace CyreLor
{
    public class TopDownCar : PController
    {
        [SerializeField]
        private bool tank;    

        [SerializeField]
        private Transform[] steerWheels;
        [Header("Debug")]
        [SerializeField]
        private Vector3 anglesRotation;

        [SerializeField]
        private LayerMask gravityMask = 0;


        public override void Init(  bool tank  )
        {
            base.Init(tank);
            this.tank = tank;
        }

        protected override void CalculateMovement()
        {
            float v = axis.z;
            switch (controlType)
            {
                case ControlType.Absolute:

                    // Absolute mode: if the input direction is more than 10 degrees from the
                    // facing, a tank stops to turn in place while a car slows down. For example,
                    // 50 degrees gives 1 - 0.4 = 0.6, and 150 degrees gives -0.2, clamped to 0.2.
                    float rawAngle = Vector3.Angle(transform.forward, axis);
                    if (rawAngle > 10f)
                    {
                        if (tank)
                        {
                            v = 0f;
                        }
                        else
                        {
                            v = Mathf.Clamp(1f - rawAngle / 125f, 0.2f, 1f);
                        }
                    }
                    else
                    {
                        // When the vehicle already faces the input, the input's length sets the
                        // throttle.
                        v = axis.magnitude;
                    }
                    break;
                case ControlType.Relative:

                    // Relative mode keeps the raw forward axis value as the throttle.
                    break;
            }

            // Example: v 0.6 with a current speed of 20 gives a movement of 12 along the forward
            // direction.
            movement = transform.forward * v * SettingsContainer.GetSetting(SettingName.Speed).current;
        }

        protected override void CalculateVelocity()
        {
            velocity = Rigidbody.velocity;
        }
        
        protected override void Rotate(float deltaTime)
        {
            float h = axis.x;

            // A car below speed 5 gets no turn input. In Absolute mode h is recomputed below, so
            // this only takes effect in Relative mode.
            if (Mathf.Abs(velocity.magnitude) < 5f && !tank)
            {
                h = 0f;
            }

            switch (controlType)
            {
                case ControlType.Absolute:

                    // The signed angle from facing to input is clamped to -1..1 and used as a turn
                    // factor.
                    h = Mathf.Clamp(transform.forward.AngleSigned(axis, Vector3.up), -1f, 1f);
                    break;
                case ControlType.Relative:
                    // Negative forward input flips the steering, as when reversing. Unity's
                    // Mathf.Sign returns 1 for 0.
                    h *= Mathf.Sign(axis.z);
                    break;
            }

            // Example: deltaTime 0.02, angular speed 60 and h 1 give a yaw of 1.2 degrees this
            // frame. The x and z values set by Gravity are applied in the same Rotate call.
            anglesRotation.y = deltaTime * SettingsContainer.GetSetting(SettingName.AngularSpeed).current * h;
            transform.Rotate(anglesRotation);
            if (steerWheels != null)
            {
                for (int i = 0; i < steerWheels.Length; i++)
                {
                    var angles = steerWheels[i].localEulerAngles;
                    // Wheels turn h × 35 degrees when h is above 0.1 and stay at 0 otherwise; h
                    // 0.5 gives 17.5.
                    angles.y = Mathf.Abs(h > 0.1f ? h * 35f : 0f);
                    steerWheels[i].localEulerAngles = angles;
                }
            }
        }

        protected override void Gravity(float deltaTime)
        {

            RaycastHit rayCastHit;
            // The ray starts 5 units above the pivot and reaches 10 units down, so ground up to 5
            // units below is found. On a miss, x and z keep their last values.
            if (Physics.Raycast(transform.position + Vector3.up * 5f, Vector3.down, out rayCastHit, 10f, gravityMask))
            {
                anglesRotation.x = rayCastHit.normal.AngleSigned(transform.up, -transform.right) * deltaTime * 3;
                anglesRotation.z = rayCastHit.normal.AngleSigned(transform.up, -transform.forward) * deltaTime * 3;
            }
        }

    }
}
