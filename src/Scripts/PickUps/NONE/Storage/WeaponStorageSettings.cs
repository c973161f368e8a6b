/*
 * Holds serialized weapon data and serves it by name. WeaponStorage registers itself in
 * StaticContainer under WeaponStorage on Awake and clears the slot when destroyed. GetSettings
 * loads a WeaponSettings from the JSON parser on first request, attaches the animator controller
 * configured for its weapon class, and caches the result. WeaponAnimatorController entries supply
 * that class-to-controller mapping, and WeaponSettings fetches its icon sprite from the asset
 * bundle loader when first asked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Inspector entry pairing a weapon class with the animator controller that GetSettings
    /// attaches to weapons of that class.
    /// </summary>
    [System.Serializable]
    public class WeaponAnimatorController
    {
        [SerializeField] string name = "";
        [SerializeField] WeaponClass weaponClass = WeaponClass.AssaultRifle;
        [SerializeField] RuntimeAnimatorController animatorController;

        public WeaponClass WeaponClass
        {
            get { return weaponClass; }
        }

        public RuntimeAnimatorController AnimatorController
        {
            get { return animatorController; }
        }
    }

    /// <summary>
    /// Per-weapon record that the storage saves to and loads from the parser; its animator
    /// controller is replaced at lookup time when a mapping exists for its weapon class.
    /// </summary>
    [System.Serializable]
    public class WeaponSettings : IWeaponData
    {
        [SerializeField] string name = "";

        [SerializeField] int id = -1;
        [SerializeField] WeaponClass weaponClass = WeaponClass.AssaultRifle;
        [SerializeField] string icon = "";
        [SerializeField] RuntimeAnimatorController animatorController;
        [SerializeField] Settings settings;

        /// <summary>
        /// Cached sprite; a null result from the loader is not remembered, so the next access asks
        /// the loader again.
        /// </summary>
        Sprite iconSprite;
        public Sprite IconSprite
        {
            get
            {
                if (iconSprite == null)
                    iconSprite = ExtensionsBase.Instance<IAssetBundlesLoader>(StaticType.AssetBundlesLoader).Get<Sprite>(AssetBundleType.WeaponsTextures, this.icon);
                return iconSprite;
            }
        }

        public string Name
        {
            get { return this.name; }
        }

        public int Id
        {
            get { return this.id; }
        }

        public WeaponClass WeaponClass
        {
            get { return this.weaponClass; }
        }

        public Settings Settings
        {
            get { return this.settings; }
        }

        public RuntimeAnimatorController AnimatorController
        {
            get { return animatorController; }
            set { animatorController = value; }
        }

        public WeaponSettings()
        {

        }

        public WeaponSettings(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Reads id, weaponClass and the settings array from the dictionary; name is left as it
        /// was, such as the value given to the one-argument constructor.
        /// </summary>
        public void Load(Dictionary<string, object> dictionary)
        {
            Debug.LogFormat("Try load '{0}' from dictionary: '{1}'", name, dictionary.Count);
            id = dictionary.Extract<System.Int32>("id");
            weaponClass = dictionary.Extract<WeaponClass>("weaponClass");
            settings = new Settings(dictionary.Extract<object[]>("settings"));
        }
    }

    public class WeaponStorage : MonoBehaviour, IWeaponStorage
    {
        [SerializeField] List<WeaponSettings> weapons;
        [SerializeField] List<WeaponAnimatorController> controllers;
        [SerializeField] bool createSettings;

        /// <summary>
        /// Built once, on first access, from controllers; later edits to that list are not seen,
        /// and when two entries share a class the later one wins.
        /// </summary>
        Dictionary<WeaponClass, WeaponAnimatorController> controllersDictionary;
        Dictionary<WeaponClass, WeaponAnimatorController> ControllersDictionary
        {
            get
            {
                if (controllersDictionary == null)
                {
                    controllersDictionary = new Dictionary<WeaponClass, WeaponAnimatorController>();
                    for (int i = 0; i < controllers.Count; i++)
                        controllersDictionary[controllers[i].WeaponClass] = controllers[i];
                }
                return controllersDictionary;
            }
        }

        /// <summary>
        /// Name-keyed cache that only GetSettings fills; it starts empty whatever the weapons list
        /// holds.
        /// </summary>
        Dictionary<string, IWeaponData> weaponsDictionary;
        Dictionary<string, IWeaponData> Weapons
        {
            get
            {
                if (weaponsDictionary == null)
                    weaponsDictionary = new Dictionary<string, IWeaponData>();
                return weaponsDictionary;
            }
        }

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Null and duplicate subscribers are dropped silently, whereas the pickup storage logs
            // an error for null.
            if (subscriber == null)
                return;

            if (Subscribers.Contains(subscriber))
                return;
            this.Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Iterates by index, calling Reaction on each subscriber in the order they were added.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }


        public string Description
        {
            get
            {
                return "[WeaponStorage] " + name;
            }
            set
            {
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
        }

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.WeaponStorage; }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        
        void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        void OnDestroy()
        {
            DeleteInstance();
            // Also detaches this storage from whatever StaticContainer holds under UI.
            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
        }

        void Start()
        {
            // Writes each inspector-listed weapon to the parser under the Weapons bundle, keyed by
            // its Name.
            if (createSettings)
            for (int i = 0; i < weapons.Count; i++)
                ExtensionsBase.Instance<IJsonParcer>(StaticType.JsonParcer).SaveData(weapons[i], AssetBundleType.Weapons, weapons[i].Name);
        }

        public IWeaponData GetSettings(string name)
        {
            Debug.LogWarningFormat(this, "Try get weapon from json: {0}", name);
            IWeaponData findedSettings = null;
            if (!Weapons.TryGetValue(name, out findedSettings))
            {
                Debug.LogWarningFormat(this, "Get weapon from json: {0}", name);
                WeaponSettings tmpSettings = new WeaponSettings();
                tmpSettings = ExtensionsBase.Instance<IJsonParcer>(StaticType.JsonParcer).GetData<WeaponSettings>(AssetBundleType.Weapons, name);
                
                WeaponAnimatorController controller = null;
                // A null parse is logged and returned without caching, so a later call for the
                // same name tries the parser again.
                if (tmpSettings != null)
                {
                    // Without a mapping for the class, AnimatorController keeps whatever value the
                    // parsed record carried.
                    if (ControllersDictionary.TryGetValue(tmpSettings.WeaponClass, out controller))
                        tmpSettings.AnimatorController = controller.AnimatorController;

                    // Example: GetSettings("Rifle") on a fresh storage parses the record, adds it
                    // to weapons and caches it; a second GetSettings("Rifle") returns the cached
                    // object without calling the parser.
                    weapons.Add(tmpSettings);
                    Weapons[name] = tmpSettings;
                    findedSettings = tmpSettings;
                }
                else
                    Debug.LogErrorFormat(this, "Weapon '{0}' is NULL!", name);         
            }
            return findedSettings;
        }
    }
}
