/*
 * Manages the player's ship and spawned enemy ships. In the hangar it shows one ship at
 * unitPointBase, restores and saves the chosen index, and cycles it on NextUnit. On ToBattle or
 * LevelLoaded it moves that ship to the scene's start point, and on ToBattle it also equips the
 * ship with physics, control and combat components. Ships spawned by the base loader become
 * AI-driven enemies, and the loader registers itself in StaticContainer under UnitsLoader and
 * sends UnitInstantiated to its own subscribers.
 */
using CyreLor.BOTS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ShipsLoader : GameObjectsLoader,
        IUnitsLoader
    {
        [Header("HangarSection")]
        [SerializeField]
        private RuntimeAnimatorController baseController;

        [SerializeField]
        private Transform unitPointBase;

        [Header("BattleSection")]
        [SerializeField]
        private GameObject cameraPrefab;

        [SerializeField]
        private PhysicMaterial bodyMaterial;

        /// <summary>
        /// Stays -1 until the first hangar ship is shown, then holds the index of currentUnit in
        /// Container.
        /// </summary>
        private int currentIndex = -1;
        private Transform unitPointBattle;
        /// <summary>
        /// The single hangar ship kept alive; showing another one destroys the previous model.
        /// </summary>
        private GameObject currentUnit;

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                return subscribers ?? (subscribers = new List<ISubscriber>());
            }
        }

        /// <summary>
        /// Null and duplicate subscribers are ignored silently.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }

            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Within this class it is called only from SendEventDelay.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }

        public override string Description
        {
            get
            {
                return "[UnitsLoader] " + name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Base runs first, so with the default spawn messages LevelLoaded both schedules a spawn
        /// pass for the next frame and moves the current ship to the start point right away.
        /// </summary>
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.ToBattle:
                    Select();
                    break;
                case Message.LevelLoaded:
                    SetStartPoint();
                    break;
                case Message.NextUnit:
                    Next(1);
                    break;
            }
        }

        #region ISTATIC
        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.UnitsLoader;
            }
        }

        /// <summary>
        /// Registers this instance under StaticType.UnitsLoader; DeleteInstance clears the entry,
        /// and IsEmpty is always false.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        #endregion

        /// <summary>
        /// The loader is kept across scene loads, so currentUnit and the StaticContainer
        /// registration survive the switch.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        /// <summary>
        /// This overrides the base without calling it, so only the StaticContainer entry is cleared
        /// here.
        /// </summary>
        protected override void OnDestroy()
        {
            DeleteInstance();
        }

        /// <summary>
        /// Restores the saved ship: with three models, a saved index of 4 is out of range and
        /// resets to 0.
        /// </summary>
        protected override void Load()
        {
            base.Load();

            int load = SaveKey.Unit.Get(0);
            if (load > Container.Count - 1)
            {
                load = 0;
            }

            PrepareUnitModelToBase(load, InstantiateUnit(load, unitPointBase, true));
        }

        /// <summary>
        /// Wraps around at both ends: with three models, 2 + 1 becomes 0 and 0 - 1 becomes 2.
        /// </summary>
        private void Next(int direction)
        {
            currentIndex += direction;

            if (currentIndex > Container.Count - 1)
            {
                currentIndex = 0;
            }

            if (currentIndex < 0)
            {
                currentIndex = Container.Count - 1;
            }

            PrepareUnitModelToBase(currentIndex, InstantiateUnit(currentIndex, unitPointBase, true));
        }

        /// <summary>
        /// Stops listening to input, hides the hangar point, then moves the current ship and equips
        /// it as the player's.
        /// </summary>
        private void Select()
        {
            StaticType.Input.RemoveSubscriber(this);

            unitPointBase.gameObject.SetActive(false);

            if (currentUnit != null)
            {
                SetStartPoint();
                PrepareUnitModelToControl(currentUnit, true);
            }
        }

        /// <summary>
        /// The first child of the first child of _StartPoints is the battle spawn point.
        /// Unparenting keeps the ship active once Select hides unitPointBase, because a deactivated
        /// parent also deactivates its children.
        /// </summary>
        private void SetStartPoint()
        {
            GameObject startPoints = GameObject.Find("_StartPoints");

            if (startPoints == null)
            {
                Debug.LogErrorFormat("Start Points is null!");
                return;
            }

            unitPointBattle = startPoints.transform.GetChild(0).GetChild(0);

            currentUnit.transform.SetParent(null);
            currentUnit.transform.position = unitPointBattle.position;
        }

        private void Customize()
        {
            StaticType.UI.Reaction(Message.RequestPage, Page.Equipment);
        }

        /// <summary>
        /// Uses the same index checks as the base InstantiateModel, but the copy becomes a child of
        /// parent and keeps its prefab local transform relative to it.
        /// </summary>
        private GameObject InstantiateUnit(int index, Transform parent, bool isMine)
        {
            if (index == -1)
            {
                Debug.LogErrorFormat(this, "Try to choose incorrect unit model '{0}'", index);
                return null;
            }

            if (index >= Container.Count)
            {
                Debug.LogErrorFormat(this, "Try to choose incorrect unit model '{0}/{1}'", index, Container.Count);
                index = 0;
            }

            var asset = Instantiate(Container[index], parent, false);
            asset.name = Container[index].name;

            Debug.LogFormat(asset, "Instantiated asset '{0}'", Container[index]);

            InitCustomizer(asset, isMine);

            return asset;
        }

        /// <summary>
        /// Destroys the previous hangar ship so only one exists, and saves the index so the next
        /// Load shows the same ship.
        /// </summary>
        private void PrepareUnitModelToBase(int index, GameObject unitModel)
        {
            if (currentUnit != null)
            {
                Destroy(currentUnit);
            }

            currentIndex = index;
            currentUnit = unitModel;

            SaveKey.Unit.Set(index);

            unitModel.GetComponent<Animator>().runtimeAnimatorController = baseController;
        }

        /// <summary>
        /// Models spawned by the base loader become enemies, with isMine set to false.
        /// </summary>
        public override void PrepareModelToSpawn(GameObject model)
        {
            PrepareUnitModelToControl(model, false);
        }

        /// <summary>
        /// The player branch keeps the ship and a new camera instance across scene loads, uses the
        /// Player layer and adds a BuffInteractor. Every other ship gets the Unit_Enemy layer, an
        /// AI and AISettings.SetRandomWay.
        /// </summary>
        private void PrepareUnitModelToControl(GameObject unitModel, bool isMine)
        {
            InitAnimation(unitModel);
            InitRigidbody(unitModel);
            InitColliders(unitModel);
            InitSettingsContainer(unitModel);
            InitController(unitModel, isMine);
            InitHpSystem(unitModel);
            InitNetPlayer(unitModel, isMine);
            InitInventory(unitModel);
            InitWeaponSwitcher(unitModel);

            if (isMine)
            {
                DontDestroyOnLoad(unitModel);
                DontDestroyOnLoad(Instantiate(cameraPrefab));

                StartCoroutine(SendEventDelay(unitModel.transform));

                unitModel.SetLayer(LayerMask.NameToLayer("Player"));
                InitModelToBuffInteract(unitModel, BuffInteractorType.Unit);

                return;
            }

            unitModel.SetLayer(LayerMask.NameToLayer("Unit_Enemy"));

            AI ai = new AI(unitModel);
            // Assigning the AI needs an IUnitController component already on the model;
            // InitController added ShipController above.
            unitModel.GetComponent<IUnitController>().AI = ai;

            unitModel.GetOrAdd<AISettings>().SetRandomWay();
        }

        private void InitInventory(GameObject model)
        {
            ((IInventory)model.GetOrAdd<Inventory>()).Init();
        }

        private void InitModelToBuffInteract(GameObject model, BuffInteractorType type)
        {
            model.GetOrAdd<BuffInteractor>().Type = type;
        }

        /// <summary>
        /// Team 0 is the player's ship and 1 is every other ship.
        /// </summary>
        private void InitNetPlayer(GameObject unitModel, bool isMine)
        {
            unitModel.GetOrAdd<SimpleNetPlayer>().TeamID = isMine ? 0 : 1;
        }

        private void InitHpSystem(GameObject unitModel)
        {
            unitModel.GetOrAdd<HitPointsSystem>().Init();
        }

        private void InitWeaponSwitcher(GameObject unitModel)
        {
        }

        private void InitSettingsContainer(GameObject unitModel)
        {
            SettingsContainer settingsContainer = unitModel.AddComponent<SettingsContainer>();

            settingsContainer.SetSetting(SettingName.Speed, new Clamper(10, 10, 10));
            settingsContainer.SetSetting(SettingName.Accelerate, new Clamper(3000, 3000, 3000));
            settingsContainer.SetSetting(SettingName.Turn, new Clamper(1, 1, 1));
            settingsContainer.SetSetting(SettingName.HP, new Clamper(0, 100, 100));
        }

        private void InitAnimation(GameObject unitModel)
        {
            unitModel.AddComponent<AnimatorHandler>();
            unitModel.AddComponent<AnimatorSystemBase>().LogicType = AnimatorLogicType.ToonSoldiers;
        }

        /// <summary>
        /// Freezing the Y position and the X and Z rotation keeps the ship on its plane, turning
        /// only about the vertical axis. Interpolation smooths its rendered motion between physics
        /// steps.
        /// </summary>
        private void InitRigidbody(GameObject unitModel)
        {
            Rigidbody rigidbody = unitModel.AddComponent<Rigidbody>();

            rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            rigidbody.mass = 75;
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        }

        /// <summary>
        /// The body sphere sits 0.95 up with radius 1.9 and uses bodyMaterial. A child named Head,
        /// found at any depth, gets a 0.25-radius trigger sphere, reusing an existing one if
        /// present.
        /// </summary>
        private void InitColliders(GameObject unitModel)
        {
            SphereCollider body = unitModel.AddComponent<SphereCollider>();
            body.center = Vector3.up * .95f;
            body.radius = 1.9f;
            body.sharedMaterial = bodyMaterial;

            Transform head = unitModel.transform.FindRecursively("Head");
            if (head != null)
            {
                SphereCollider headCollider = head.gameObject.GetOrAdd<SphereCollider>();
                headCollider.radius = .25f;
                headCollider.isTrigger = true;
            }
        }

        private void InitController(GameObject unitModel, bool isMine)
        {
            unitModel.AddComponent<ShipController>().IsMine = isMine;
        }

        private void InitCustomizer(GameObject unitModel, bool isMine)
        {
           
        }

        /// <summary>
        /// Fires at the end of the frame, after the rest of PrepareUnitModelToControl has finished,
        /// and passes the ship's transform.
        /// </summary>
        private IEnumerator SendEventDelay(Transform unit)
        {
            yield return new WaitForEndOfFrame();
            Event(Message.UnitInstantiated, unit);
        }

        public GameObject Create(int unitId, bool isMine, bool ai)
        {
            return null;
        }
    }
}
