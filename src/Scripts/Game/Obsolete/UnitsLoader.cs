/*
 * Builds unit GameObjects from the loader's prefab container and adds the components they need to
 * play. Load fills a skin list from asset bundles and instantiates the saved unit under a hangar
 * anchor with the hangar animator. A ToBattle message with true runs Select, which hides that
 * anchor, moves the unit to the first start point and makes it locally controlled. Create builds
 * further units, and SetControlType switches one afterwards. Making a unit local spawns a camera
 * prefab and, at the end of the frame, sends UnitInstantiated with the unit's transform to
 * subscribers.
 */
using CyreLor.BOTS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class UnitsLoader : GameObjectsLoader, IUnitsLoader
    {
        [Header("HangarSection")]
        [SerializeField]
        private RuntimeAnimatorController baseController;
        [SerializeField]
        private Transform unitPointBase;

        [Header("BattleSection")]
        [SerializeField]
        private RuntimeAnimatorController battleController;
        [SerializeField]
        private GameObject cameraPrefab;
        [SerializeField]
        private PhysicMaterial bodyMaterial;
        [SerializeField]
        private PhysicMaterial headMaterial;

        [SerializeField]
        private string defaultWeapon = "Weapon_DesertEagle_Name";

        /// <summary>
        /// Filled in Load and passed to every customizer, so InstantiateUnit relies on Load having
        /// run first.
        /// </summary>
        private List<Texture2D> skinsContainer;
        private Transform unitPointBattle;
        private int currentIndex = -1;
        /// <summary>
        /// The hangar unit. PrepareUnitModelToBase destroys the previous one before replacing it.
        /// </summary>
        private GameObject currentUnit;

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Null and duplicate subscribers are ignored.
            if (subscriber == null) return;
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public override string Description { get => "[UnitsLoader] " + name; set => name = value; }
        public override void Reaction(Message message, params object[] parameters)
        {
            // The base loader handles the message first, and then the two cases below add to it.
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.ToBattle:

                    // Only a true first parameter starts battle setup; false does nothing here.
                    if (parameters.Get<bool>(0))
                        Select();
                    break;

                case Message.LevelLoaded:

                    SetStartPoint();
                    break;
            }
        }

        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.UnitsLoader;
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }
        
        private void Awake()
        {
            // Keeps the loader across scene loads, which is why LevelLoaded repositions the kept
            // unit.
            DontDestroyOnLoad(this);
            SaveInstance();
        }
        protected override void OnDestroy()
        {
            DeleteInstance();
        }
        protected override void Load()
        {
            base.Load();
            skinsContainer = new List<Texture2D>(StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>().GetAll<Texture2D>(AssetBundleType.SkinsUnits));

            // The saved unit index defaults to 0. Out-of-range values fall back to 0, so a saved 5
            // with three prefabs gives 0.
            int index = ExtensionMethods.Get(SaveKey.Unit, 0);
            if (index > Container.Count - 1)
            {
                index = 0;
            }
            PrepareUnitModelToBase(index, InstantiateUnit(index, unitPointBase, true));
        }
        private void Select()
        {
            // Stops listening to input once battle starts.
            StaticType.Input.RemoveSubscriber(this);
            unitPointBase.gameObject.SetActive(false);
            if (currentUnit != null)
            {
                SetStartPoint();
                // PrepareUnitModelToControl sets IsMine to false, and the InitController call
                // after it sets it to true, so these two lines must stay in this order.
                PrepareUnitModelToControl(currentUnit);
                InitController(currentUnit, true);
                SetMine(currentUnit);
            }
        }

        public GameObject Create(int unitId, bool isMine, bool ai)
        {
            // Created with no parent, so the unit sits at the scene root.
            GameObject unitModel = InstantiateUnit(unitId, null, isMine);

            PrepareUnitModelToControl(unitModel);
            // The controller is marked as mine only for a local human. AI units get false even
            // when isMine is true, and units with isMine false get no layer or camera setup here.
            InitController(unitModel, isMine && !ai);
            if (isMine)
            {
                if (!ai)
                {
                    SetMine(unitModel);
                }
                else
                {
                    SetAI(unitModel);
                }
            }
            return unitModel;
        }
        public void SetControlType(GameObject unitModel, UnitControlType type)
        {
            switch (type)
            {
                case UnitControlType.Local:
                    SetMine(unitModel);
                    break;

                case UnitControlType.Remote:
                    SetRemote(unitModel);
                    break;

                case UnitControlType.AI:
                    SetAI(unitModel);
                    break;
            }
        }
        private void SetMine(GameObject unitModel)
        {
            // Every call spawns a new camera prefab instance.
            Instantiate(cameraPrefab);
            // The UnitInstantiated event goes out at the end of the current frame rather than
            // immediately.
            StartCoroutine(SendEventDelay(unitModel.transform));
            unitModel.SetLayer(LayerMask.NameToLayer("Player"));
            InitModelToBuffInteract(unitModel, BuffInteractorType.Unit);
        }
        private void SetRemote(GameObject unitModel)
        {

        }
        /// <summary>
        /// Moves the unit to the Unit_Enemy layer, gives its controller a new AI built from the
        /// model, and sets a random way on its AISettings.
        /// </summary>
        private void SetAI(GameObject unitModel)
        {
            unitModel.SetLayer(LayerMask.NameToLayer("Unit_Enemy"));
            AI ai = new AI(unitModel);
            unitModel.GetComponent<IUnitController>().AI = ai;
            unitModel.GetOrAdd<AISettings>().SetRandomWay();
        }
        private void SetStartPoint()
        {
            // Requires a scene object named _StartPoints whose first child has a child; that
            // grandchild is the battle start point.
            unitPointBattle = GameObject.Find("_StartPoints").transform.GetChild(0).GetChild(0);

            if (currentUnit != null)
            {
                // Unparenting takes the unit off the hangar anchor before it is moved.
                currentUnit.transform.SetParent(null);
                currentUnit.transform.position = unitPointBattle.position;
            }
        }

        private void Customize()
        {
            StaticType.UI.Reaction(Message.RequestPage, Page.Equipment);
        }
        private GameObject InstantiateUnit(int index, Transform parent, bool isMine)
        {
            // -1 logs an error and returns null. An index past the end logs and falls back to 0,
            // so 4 with three prefabs gives prefab 0.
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
            // false keeps the prefab's local transform relative to parent rather than its world
            // pose.
            GameObject unitModel = Instantiate(Container[index], parent, false);
            unitModel.name = Container[index].name;
            Debug.LogFormat(unitModel, "Instantiated asset '{0}'", Container[index]);
            InitCustomizer(unitModel, isMine);
            return unitModel;
        }
        private void PrepareUnitModelToBase(int index, GameObject unitModel)
        {
            if (currentUnit != null)
            {
                Destroy(currentUnit);
            }
            currentIndex = index;
            currentUnit = unitModel;
            // Saves the index so the next Load restores this unit.
            ExtensionMethods.Set(SaveKey.Unit, index);
            unitModel.GetComponent<Animator>().runtimeAnimatorController = baseController;
        }
        public override void PrepareModelToSpawn(GameObject model)
        {
            PrepareUnitModelToControl(model);
        }
        private void PrepareUnitModelToControl(GameObject unitModel)
        {
            InitAnimation(unitModel);
            InitRigidbody(unitModel);
            InitColliders(unitModel);
            InitSettingsContainer(unitModel);
            // Marks the unit as not mine by default; callers set it afterwards.
            InitController(unitModel, false);
            InitHpSystem(unitModel);
            InitNetPlayer(unitModel);
            InitInventory(unitModel);
            // Runs after the controller is added, because it passes the unit's IUnitController to
            // the weapon.
            InitWeaponSwitcher(unitModel);
        }

        private void InitInventory(GameObject model)
        {
            ((IInventory)model.GetOrAdd<Inventory>()).Init();
        }
        private void InitModelToBuffInteract(GameObject model, BuffInteractorType type)
        {
            model.GetOrAdd<BuffInteractor>().Type = type;
        }
        private void InitNetPlayer(GameObject unitModel)
        {
            var net = unitModel.GetOrAdd<SimpleNetPlayer>();

            net.TeamID = 0;
        }
        private void InitHpSystem(GameObject unitModel)
        {
            unitModel.GetOrAdd<HitPointsSystem>().Init();
        }
        private void InitWeaponSwitcher(GameObject unitModel)
        {
            // A new switcher is added on each call.
            var switcher = unitModel.AddComponent<WEAPONS.WeaponSwitcher>();
            
            // The default weapon is found by name and instantiated at the switcher's WeaponPoint.
            // It is then prepared as a pick-up, and its IPickUpItem.Interact is called with the
            // unit's controller.
            GameObject prefab = StaticType.WeaponsLoader.Instance<IWeaponsLoader>().GetWeaponByName(defaultWeapon);
            GameObject instance = InstantiateModel(prefab, switcher.WeaponPoint);

            StaticType.WeaponsLoader.Instance<IWeaponsLoader>().PrepareModelToSpawn(instance);
            instance.GetComponent<IPickUpItem>().Interact(unitModel.GetComponent<IUnitController>());
        }
        private void InitSettingsContainer(GameObject unitModel)
        {
            SettingsContainer sc = unitModel.AddComponent<SettingsContainer>();
            sc.SetSetting(SettingName.Speed, new Clamper(1, 4.2f, 6));
            sc.SetSetting(SettingName.HP, new Clamper(0, 100, 100));
        }
        private void InitAnimation(GameObject unitModel)
        {
            unitModel.GetComponent<Animator>().runtimeAnimatorController = battleController;
            unitModel.AddComponent<AnimatorHandler>();
            unitModel.AddComponent<AnimatorSystemBase>().LogicType = AnimatorLogicType.ToonSoldiers;
        }
        private void InitRigidbody(GameObject unitModel)
        {
            Rigidbody rb = unitModel.GetOrAdd<Rigidbody>();
            // Frozen rotation keeps physics from tipping the unit over.
            rb.constraints = RigidbodyConstraints.FreezeRotation;
            rb.mass = 75;
        }
        private void InitColliders(GameObject unitModel)
        {
            CapsuleCollider bodyCol = unitModel.AddComponent<CapsuleCollider>();
            // A height of 1.9 centred 0.95 up spans from the model's origin (y 0) to 1.9.
            bodyCol.center = Vector3.up * 0.95f;
            bodyCol.height = 1.9f;
            bodyCol.sharedMaterial = bodyMaterial;

            Transform headContainer = unitModel.transform.FindRecursively("Head");
            // The head trigger sphere is added only when a Head transform is found somewhere below
            // the model.
            if (headContainer != null)
            {
                SphereCollider headCol = headContainer.gameObject.GetOrAdd<SphereCollider>();
                headCol.radius = 0.25f;
                headCol.isTrigger = true;
            }
        }
        private void InitController(GameObject unitModel, bool isMine)
        {
            unitModel.GetOrAdd<SimpleController>().IsMine = isMine;
        }
        private void InitCustomizer(GameObject unitModel, bool isMine)
        {
            unitModel.AddComponent<CustomizationToon>().SetValues(skinsContainer, isMine);
        }

        private IEnumerator SendEventDelay(Transform unit)
        {
            yield return new WaitForEndOfFrame();
            Event(Message.UnitInstantiated, unit);
        }
    }
}
