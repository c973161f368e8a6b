/*
 * Collects the components of one unit (gift, attack collider, settings, controller, AI, crowd) so
 * other code can reach them from a Collider through the shared container. Init, run from Start,
 * fills these references and registers the object only when a Collider was found. OnDestroy
 * unregisters it under the same condition and destroys the visual model. The model prefab is
 * loaded and instantiated lazily on the first read of Model. Customizer reads from that model, so
 * reading Customizer also creates the model.
 */
using UnityEngine;
using CyreLor.BOTS;
using CyreLor.PLAYERS;

namespace CyreLor
{
    public class ColliderInfo : MonoBehaviour
    {
        [SerializeField]
        private bool isGift = false;

        private UnitGift gift;
        private Collider collider;
        private AI ai;
        private SettingsContainer settingsContainer;
        private PController pController;
        private PlayerCrowd player;
        private CustomizerCrowd customizer;
        private GameObject model;

        private Attacker attacker;
        private Collider[] colliders;

        public GameObject Model
        {
            get
            {
                // The model is created on demand at this object's position but is not parented to
                // it, which is why OnDestroy destroys it explicitly.
                if(model == null)
                {
                    model = Instantiate(
                        Resources.Load<GameObject>("Prefabs/Units/unit_model"));

                    model.transform.position = transform.position;
                }

                return model;
            }
        }

        public UnitGift Gift
        {
            get
            {
                return gift;
            }
        }

        public bool IsGift
        {
            get
            {
                return isGift;
            }
        }

        public Collider[] Colliders
        {
            get
            {
                return colliders;
            }
        }

        private void Start()
        {
            Init();
        }

        private void OnDestroy()
        {
            Destroy(model);

            // This mirrors the condition in Init, so only instances that registered, and only
            // while a container exists, are unregistered.
            if (StaticType.CollidersContainer.Exists() && Collider != null)
            {
                StaticType.CollidersContainer.Instance<IColliderInfoContainer>()
                    .UnRegister(this);
            }
        }

        public void Init()
        {
            // A gift uses its own collider; a unit with an Attacker child has this overwritten
            // below by the attacker's collider.
            if(isGift)
            {
                gift = GetComponent<UnitGift>();
                Collider = GetComponent<Collider>();
            }

            // Player may already have been assigned from outside, so it is looked up only when
            // still null.
            if (Player == null) {
                Player = GetComponent<PlayerCrowd>();
            }

            Attacker = GetComponentInChildren<Attacker>();

            if (Attacker != null)
            {
                // When an Attacker exists, its trigger collider replaces any earlier one, so that
                // is the collider the container registers.
                Collider = Attacker.GetComponent<Collider>();
            }

            SettingsContainer = GetComponent<SettingsContainer>();

            PController = GetComponent<PController>();
            // AI comes from the controller and stays null when this object has no PController.
            AI = PController == null ? null : (AI)PController.AI;

            // Objects with neither a gift collider nor an attacker collider are never registered.
            if (Collider != null)
            {
                StaticType.CollidersContainer.Instance<IColliderInfoContainer>()
                    .Register(this);
            }
        }

        public Attacker Attacker
        {
            get;
            set;
        }

        public CustomizerCrowd Customizer
        {
            get
            {
                if(customizer == null)
                {
                    customizer = Model.GetComponent<CustomizerCrowd>();
                }

                return customizer;
            }
        }

        public Collider Collider
        {
            get;
            set;
        }

        public AI AI
        {
            get;
            set;
        }

        public SettingsContainer SettingsContainer
        {
            get;
            set;
        }

        public PController PController
        {
            get;
            set;
        }

        public PlayerCrowd Player
        {
            get;
            set;
        }
    }
}
