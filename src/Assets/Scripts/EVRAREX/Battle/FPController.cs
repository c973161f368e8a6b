/*
 * Drives a first-person character through a CharacterController from input messages. Awake
 * subscribes to a ModelSwitcher when one is present. Start checks the required references,
 * initialises the inventory and, for the owning player, enables control, tags the weapon with the
 * network view id and subscribes to hit points. Reaction records movement axes and button
 * releases, and FixedUpdate then moves horizontally and runs a three-state jump. Model, destroy
 * and respawn messages toggle control and connect the weapon to input and UI.
 */
using UnityEngine;

namespace CyreLor
{
    public class FPController : PController
    {
        [SerializeField]
        private float speed = 100;

        [SerializeField]
        private float jump = 100;

        [SerializeField]
        private CharacterController character;

        [SerializeField]
        private Transform direction;

        private JumpState jumpState = JumpState.Land;

        protected override void Awake()
        {
            base.Awake();

            if ( GetComponent<ModelSwitcher>() != null )
                GetComponent<ModelSwitcher>().AddSubscriber(this);
        }

        protected override void Start()
        {
            base.Start();

            // A missing reference returns before the inventory and control are set up, so the
            // object stays inert.
            if ( character == null )
            {
                Debug.LogError("SET rigidbody!!!", this);
                return;
            }

            if ( direction == null )
            {
                Debug.LogError("SET direction!!!", this);
                return;
            }

            GetComponent<IInventory>().Init();

            if ( IsMine )
            {
                SetControlled(true);
                // The weapon gets the network view id so its actions can be attributed to this
                // player.
                GetComponentInChildren<IWeaponBehaviour>().PerformerId = NetPlayer.Sync.ViewID;

                GetComponent<HitPointsSystem>().AddSubscriber(this);
            }
        }

        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
        }

        protected override void Update()
        {
            if ( character == null ) return;
            if ( direction == null ) return;
        }

        protected override void CalculateMovement()
        {
            // Normalising keeps diagonal input no faster than straight input: axis (1, 0, 1)
            // becomes about (0.707, 0, 0.707), and with speed 100 about (70.7, 0, 70.7) before
            // rotation.
            movement = axis.normalized;
            movement *= speed;
            // Converts the input from direction's local space to world space; zeroing y afterwards
            // stops a pitched direction from pushing the character up or down.
            movement = direction.TransformDirection(movement);
            movement.y = 0;
        }

        private void FixedUpdate()
        {
            // Runs in the physics step so that both moves use the fixed timestep.
            Move(Time.fixedDeltaTime);

            Jump(Time.fixedDeltaTime);
        }

        protected override void Move(float deltaTime)
        {
            CalculateMovement();
            character.SimpleMove(movement * deltaTime);
        }

        /// <summary>
        /// Jump states: a Jump release sets Start, the first step off the ground turns it into Air,
        /// and landing returns it to Land. Every step spent in Start or Air pushes the character up
        /// by jump times deltaTime.
        /// </summary>
        private void Jump(float deltaTime)
        {
            // Checked before the Land early return so that a grounded Air state ends before any
            // further upward push.
            if ( jumpState == JumpState.Air && character.isGrounded )
                jumpState = JumpState.Land;

            if ( jumpState == JumpState.Land ) return;

            character.Move(Vector3.up * jump * deltaTime);

            if ( jumpState == JumpState.Start && !character.isGrounded )
                jumpState = JumpState.Air;
        }

        public override void Reaction(Message type, params object[] parameters)
        {
            switch ( type )
            {
                case Message.Button:

                    var buttonKey = parameters.Get<ButtonKey>(0);
                    var buttonMode = parameters.Get<ButtonMode>(0);

                    switch ( buttonKey )
                    {
                        case ButtonKey.Jump:
                            // Both actions fire on button release only, not on press or hold.
                            if ( buttonMode != ButtonMode.Up ) break;
                            jumpState = JumpState.Start;
                            break;

                        case ButtonKey.Sit:
                            if ( buttonMode != ButtonMode.Up ) break;

                            // Toggles crouch height between 1 and 2; any other current height
                            // becomes 1.
                            if ( character.height == 1 )
                                character.height = 2;
                            else
                                character.height = 1;

                            break;
                    }

                    break;

                case Message.Axis:

                    var axis = parameters.Get<Axis>(0);

                    switch ( axis )
                    {
                        case Axis.Horizontal:
                            this.axis.x = parameters.Get<float>(0);
                            break;

                        case Axis.Vertical:
                            this.axis.z = parameters.Get<float>(0);
                            break;
                    }

                    break;

                case Message.ModelInstantiated:
                    Debug.LogWarning("type == Message.ModelInstantiated");

                    if ( IsMine )
                    {
                        // The weapon's subscriptions are made once the model exists, since the
                        // weapon is looked up among the children.
                        StaticType.Input.AddSubscriber(GetComponentInChildren<IWeaponBehaviour>());
                        StaticType.UI.AddSubscriber(GetComponentInChildren<IWeaponBehaviour>());

                        GetComponentInChildren<IWeaponBehaviour>().PerformerId = NetPlayer.Sync.ViewID;
                    }

                    break;

                // Losing the character removes control; respawn restores it only for the owning
                // player.
                case Message.Destroy:
                    SetControlled(false);
                    break;

                case Message.Respawn:
                    if ( IsMine ) SetControlled(true);
                    break;

                case Message.WeaponUsed:

                    break;

                case Message.Hit:

                    break;
            }
        }
    }
}
