/*
 * Turns mouse axis messages into a first-person look rotation. Start registers the component with
 * the shared input source, and Reaction stores the latest Mouse X and Mouse Y values. Update then
 * adds them into a pitch and yaw kept in localEuler each frame and writes that to the local
 * rotation.
 */
using UnityEngine;

namespace CyreLor
{
    public class FPCamera : CameraBehaviour
    {
        [SerializeField]
        private Vector2 sensitive = new Vector2(10, 5);

        private Vector3 localEuler;
        private Vector3 axis;

        protected override void Start()
        {
            base.Start();

            if ( transform == null )
            {
                Debug.LogError("SET transform!!!", this);
                return;
            }

            StaticType.Input.AddSubscriber(this);

            // Locking the cursor keeps it centred and hidden, so mouse movement keeps producing
            // deltas instead of leaving the window.
            Cursor.lockState = CursorLockMode.Locked;
        }

        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
        }

        public override void Reaction(Message type, params object[] parameters)
        {
            base.Reaction(type, parameters);

            switch (type)
            {
                case Message.Axis:
                    // Reads which axis the message carries; only the two mouse axes are stored and
                    // any other axis is ignored.
                    var axis = parameters.Get<Axis>(0);
                    switch (axis)
                    {
                        case Axis.Mouse_X:
                            this.axis.x = parameters.Get<float>(0);
                            break;
                        case Axis.Mouse_Y:
                            this.axis.y = parameters.Get<float>(0);
                            break;
                    }
                    break;
            }
        }

        private void Update()
        {
            if ( transform == null ) return;

            // Mouse Y drives pitch (x) inverted, so moving the mouse up looks up, and Mouse X
            // drives yaw (y). With sensitive (10, 5), axis.y 1 and deltaTime 0.02, pitch drops by
            // 0.1 degrees this frame.
            localEuler.x += sensitive.y * -axis.y * Time.deltaTime;
            localEuler.y += sensitive.x * axis.x * Time.deltaTime;

            // Pitch is held within ±85 degrees so the view can't flip past vertical; yaw is left
            // unbounded.
            if ( localEuler.x > 85 ) localEuler.x = 85;
            if ( localEuler.x < -85 ) localEuler.x = -85;

            transform.localEulerAngles = localEuler;
        }
    }
}
