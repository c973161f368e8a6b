/*
 * Routes animation messages from the IAnimatorHandler on the same object to an IAnimatorLogic
 * chosen by logicType, which sets the actual Animator parameters. Awake builds the logic object
 * and finds the handler and camera. Start then subscribes to the handler and runs the logic's
 * Init, which must happen before the logic touches the animator. Reaction unpacks Movement,
 * Aiming, Respawn, Destroy, WeaponUsed and each AnimationRequest type into one forwarding method
 * per action. Root, AimingPoint and Animator fall back to components when left unset, and the last
 * aim point is kept for a gizmo.
 */
using UnityEngine;

namespace CyreLor
{
	public class AnimatorSystemBase : MonoBehaviour, ISubscriber
	{
        [SerializeField] private float angularSpd = 2;
        [SerializeField] private AnimatorLogicType logicType = AnimatorLogicType.RifleAnimsetPro;
        [SerializeField] private Animator animator;

        [SerializeField] private Transform root; //Root

		[SerializeField] private Transform aimingPoint; //Aiming Point

		private IMainCamera mainCamera;

        private Renderer renderer;

        private IAnimatorHandler animatorHandler;
        
        private IAnimatorLogic animatorLogic;
        /// <summary>
        /// Setting the type reruns Init, which creates a new logic object.
        /// </summary>
        public AnimatorLogicType LogicType
        {
            get { return logicType; }
            set
            {
                logicType = value;
                Init();
            }
        }
        
        /// <summary>
        /// Falls back to Root when no aiming point is assigned, and keeps that choice.
        /// </summary>
        public Transform AimingPoint
        {
            get
            {
                if (aimingPoint == null)
                {
                    aimingPoint = Root;
                }
                return aimingPoint;
            }
        }

        public Transform Root
        {
            get
            {
                if (root == null)
                {
                    root = GetComponent<Transform>();
                }
                return root;
            }
        }

        /// <summary>
        /// On first use with none assigned, searches this object and its children for an Animator.
        /// </summary>
        public Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = GetComponentInChildren<Animator>();
                }
                return animator;
            }
        }

        public PController PController { get; set; }


        [SerializeField]
        private Vector3 point;

        public string Description
		{
			get { return "[AnimatorSystemBase] " + name; }
			set => name = value;
		}

        public void PlayFootStepAudio()
        {
        }

        #region Unity
        private void Awake()
        {
            // Running Init in Awake creates the logic object before Start initialises it.
            Init();
            // The renderer is found even on an inactive child; Aim checks its visibility.
            renderer = GetComponentInChildren<Renderer>(true);
        }

        /// <summary>
        /// Passes the controller to the logic's second Init overload, so Init must already have
        /// created the logic.
        /// </summary>
        public void InitSimple(PController pController)
        {
            animatorLogic.Init(pController);
        }

        public void Init()
        {
            animatorHandler = GetComponent<IAnimatorHandler>();

            if (root == null)
            {
                root = GetComponent<Transform>();
            }
          
            // A logic type not listed here leaves animatorLogic unchanged.
            switch (logicType)
			{
				case AnimatorLogicType.RifleAnimsetPro:
				    animatorLogic = new AnimatorAnimsetPro();
                    break;
				case AnimatorLogicType.ToonSoldiers:
					animatorLogic = new AnimatorToonSoldiers();
					break;
				case AnimatorLogicType.SimplePack:
					animatorLogic = new AnimatorSimplePack();
					break;
			}
            
			mainCamera = ExtensionsBase.Instance<IMainCamera>(StaticType.MainCamera);
        }

        void Start()
        {
			if (animatorHandler != null)
			{
				animatorHandler.AddSubscriber(this);
			}
            // AnimatorAnimsetPro ignores the extra arguments and reads this component's properties
            // instead.
            animatorLogic.Init(this, Animator, Root, angularSpd, PController);
		}

        void OnDestroy()
        {
            if (animatorHandler != null)
            {
                animatorHandler.RemoveSubscriber(this);
            }
        }
        #endregion

        #region Events
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Respawn:
                    Respawn();
                    break;
                case Message.Destroy:
                    Death();
                    break;
                case Message.Movement:
                    Move(parameters.Get<Vector3>(0), parameters.Get<float>(0));
                    break;
                case Message.Aiming:
                    Aim(parameters.Get<Vector3>(0));
                    break;
                // Weapon use always passes 1 to the logic.
                case Message.WeaponUsed:
                    SetWeapon(1);
                    break;
                case Message.AnimationRequest:
                    // The requested AnimationType picks the logic method; Attack requests are
                    // accepted and ignored.
                    AnimationType type = parameters.Get<AnimationType>(0);

                    switch (type)
                    {
                        case AnimationType.Climb:
                            Climb(parameters.Get<bool>(0), parameters.Get<float>(0));
                            break;
                        case AnimationType.Grenade:
                            Grenade(parameters.Get<int>(0));
                            break;
                        case AnimationType.Shoot:
                            Shoot(parameters.Get<int>(0));
                            break;
                        case AnimationType.State:
                            State(parameters.Get<int>(0));
                            break;
                        case AnimationType.Aiming:
                            Aim(parameters.Get<Vector3>(0));
                            break;
                        case AnimationType.Crouch:
                            Crouch(parameters.Get<bool>(0));
                            break;
                        case AnimationType.Reload:
                            Reload(parameters.Get<bool>(0));
                            break;
                        case AnimationType.Death:
                            Death();
                            break;
                        case AnimationType.Respawn:
                            Respawn();
                            break;
                        case AnimationType.Jump:
                            Jump(parameters.Get<int>(0));
                            break;
                        case AnimationType.Hit:
                            Hit();
                            break;
                        case AnimationType.Attack:
                            break;
                    }
                    break;
                case Message.Hit:
                    break;
                case Message.Choose:
                    break;
                case Message.Use:
                    break;
                case Message.Targetting:
                    break;
            }
        }

            private void Respawn()
		{
			Debug.Log(name + " Respawn", this);
			animatorLogic.Respawn();
		}

		//animations
		private void Death()
		{
			Debug.Log(name + " Death", this);
			animatorLogic.Death();
		}

		private void Climb(bool enable, float direction)
		{
			animatorLogic.Climb(enable, direction);
		}

		private void Grenade(int state)
		{
			animatorLogic.Grenade(state);
		}

		private void Shoot(int state)
		{
			animatorLogic.Shoot(state);
		}

		 void State(int state)
		{
			animatorLogic.State(state);
		}
        
		private void Reload(bool value)
		{
			animatorLogic.Reload(value);
		}

        #endregion

        private void SetWeapon(int weapon)
        {
            animatorLogic.SetWeapon(weapon);
        }


        //movement
        public void Move(Vector3 direction, float speed)
        {
			animatorLogic.Move(direction, speed);
        }

		public void Aim(Vector3 point)
		{
		    // The point is stored before the visibility check, so the gizmo shows the latest
		    // target even for an unseen character.
		    this.point = point;

            // While no camera renders the character, the animator's aim parameters keep their last
            // values.
            if (!renderer.isVisible)
            {
                return;
            }
            animatorLogic.Aim(point);
		}

		private void Hit()
		{
			animatorLogic.Hit();
		}

        private void Crouch(bool value)
        {
            animatorLogic.Crouch(value);
        }

		private void Jump(int jumpState)
		{
			animatorLogic.Jump(jumpState);
		}

		private void OnDrawGizmos()
		{
            Gizmos.color = Color.magenta;
            // Draws the last aim point as a magenta wire sphere of radius 0.5 in the Scene view.
            Gizmos.DrawWireSphere(point, .5f);
		}
    }
}
