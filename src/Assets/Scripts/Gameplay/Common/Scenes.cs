/*
 * Persistent scene manager: registers itself in the static container, survives scene loads, and
 * keeps the map entries with a lookup by lowercase path. A LoadLevelRequest message picks a map or
 * a random battle map, announces battle maps with ToBattle, then loads through
 * PhotonNetwork.LoadLevel or asynchronously, reporting progress with LevelLoading events. When
 * Unity reports the scene loaded, LevelLoaded resolves the current map by scene name and sends
 * LevelLoaded to subscribers. Console cheats can pin the random map to one ID or change the time
 * scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CyreLor
{
    public class Scenes : MonoBehaviour, ISceneManager
    {
        /// <summary>
        /// Filled by Maps on first access when null or empty.
        /// </summary>
        [SerializeField]
        private List<IMapEntity> maps;

        /// <summary>
        /// -1 means no filter; a SetMap cheat makes GetRandomMap pick only maps with this ID.
        /// </summary>
        private int mapId = -1;

        private IMapEntity current;
        private Dictionary<string, IMapEntity> mapsDictionary;

        private List<string> battleScenes;

        /// <summary>
        /// Setting the description renames the game object.
        /// </summary>
        public string Description { get => "[Connector] " + name; set => name = value; }

        private List<ISubscriber> subscribers = new List<ISubscriber>();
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
        /// Calls each subscriber in registration order with the same parameters.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public bool IsEmpty { get { return false; } }

        public StaticType StaticType { get { return StaticType.SceneManager; } }
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }
        #region Messages

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch(message)
            {

                case Message.Cheat:
                    switch(parameters.Get<CONSOLE.Cheat>())
                    { 
                        case CONSOLE.Cheat.SetMap:
                            // The cheat value arrives as a float and is truncated, e.g. 3.7
                            // selects map ID 3.
                            mapId = (int)parameters.Get<float>();
                            break;

                        case CONSOLE.Cheat.Slomo: 
                            Time.timeScale = parameters.Get<float>();
                            break;

                        default:
                            break;
                    }
                    break;

                case Message.LoadLevelRequest:
                    Debug.LogWarningFormat("LoadLevelRequest: {0}", parameters.ToStringDebug());
                    LoadLevelRequest(parameters);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Tries the scene references, then map assets under Resources "Entities/Maps", then a
        /// single entry for the active scene, each only when the previous source gave nothing; the
        /// result is never empty and is kept once filled.
        /// </summary>
        public List<IMapEntity> Maps
        {
            get
            {
                if (maps == null || maps.Count == 0)
                {
                    maps = ExtensionsBase.GetRefs<ReferenceScenes>(ReferenceType.Scenes).Items.Convert<IMapEntity>();
                }

                if (maps == null || maps.Count == 0)
                {
                    maps = Resources.LoadAll<MapEntity>("Entities/Maps").ToList<IMapEntity>();
                }

                if (maps == null || maps.Count == 0)
                {
                    maps = new List<IMapEntity>() { new MapEntitySimple(SceneManager.GetActiveScene().path) };
                    InitDictionary();
                }

                return maps;
            }
        }


        /// <summary>
        /// Built once from maps on first access and not rebuilt if maps changes afterwards.
        /// </summary>
        protected Dictionary<string, IMapEntity> MapsDictionary
        {
            get
            {
                InitDictionary();
                return mapsDictionary;
            }
        }

        public IMapEntity CurrentMap { get { return current; } }

        /// <summary>
        /// Falls back to the first map when no scene has been resolved yet.
        /// </summary>
        public bool InBattle
        {
            get
            {
                if (current == null)
                {
                    current = Maps[0];
                }

                return current.IsBattle;
            }
        }

        public virtual List<string> BattleScenes
        {
            get
            {
                if (battleScenes == null)
                {
                    battleScenes = new List<string>();
                }

                return battleScenes;
            }
        }

        public List<IMapEntity> GetMapsByType(MapType mapType)
        {
            List<IMapEntity> items = new List<IMapEntity>();

            for (int i = 0; i < Maps.Count; i++)
            {
                if (Maps[i].MapType == mapType)
                {
                    items.Add(Maps[i]); 
                }
            }

            return items;
        }

        #endregion Messages

        #region Unity CallBacks

        /// <summary>
        /// Reading Maps here fills the map list at startup, and current starts as its first entry
        /// until a scene load resolves it.
        /// </summary>
        void Awake()
        {
            SaveInstance();
            DontDestroyOnLoad(this);
            SceneManager.sceneLoaded += LevelLoaded;
            current = Maps[0];
        }

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ExtensionsBase.AddSubscriber(StaticType.Connector, this);
            ExtensionsBase.AddSubscriber(StaticType.Master, this);
            ExtensionsBase.AddSubscriber(StaticType.Console, this);
        }

        #endregion Unity CallBacks

        #region Private Methods

        /// <summary>
        /// Keys are lowercase paths; with duplicates such as "Maps/A" and "maps/a" the first entry
        /// wins.
        /// </summary>
        private void InitDictionary()
        {
            if (mapsDictionary != null)
            {
                return;
            }

            mapsDictionary = new Dictionary<string, IMapEntity>();
            for (int i = 0; i < maps.Count; i++)
            {
                if (mapsDictionary.ContainsKey(maps[i].Path.ToLower()) == false)
                {
                    mapsDictionary.Add(maps[i].Path.ToLower(), maps[i]);
                }
            }
        }

        /// <summary>
        /// Expects a string path, where null or empty means a random battle map, and a bool that
        /// selects asynchronous loading. An unknown map logs and stops before any event or load.
        /// </summary>
        protected virtual void LoadLevelRequest(params object[] parameters)
        {
            string path = parameters.Get<string>();

            if (string.IsNullOrEmpty(path))
            {
                path = GetRandomMap();
            }

            IMapEntity mapEntity = GetMapEntity(path);

            if (mapEntity == null)
            {
                return;
            }

            SendEventOnRequest(path, mapEntity);

            if (parameters.Get<bool>())
                StartCoroutine(LoadAsync(path));
            else
                LoadLevel(path);
        }

        protected virtual void SendEventOnRequest(string sceneName, IMapEntity mapEntity)
        { 
            if (mapEntity.IsBattle)
            {
                Event(Message.ToBattle, sceneName, mapEntity);
            }
        }

        protected virtual IMapEntity GetMapEntity(string path)
        {
            IMapEntity mapEntity = null;
            if (MapsDictionary.TryGetValue(path.ToLower(), out mapEntity) == false)
            {
                Debug.LogErrorFormat(this, "Scene by name '{0}' is not found!", path);
                return null;
            }

            return mapEntity;
        }

        /// <summary>
        /// Progress goes to 0.85 before and 0.95 after the load call; LevelLoaded reports 1 once
        /// Unity finishes.
        /// </summary>
        protected virtual void LoadLevel(string sceneName)
        {
            Event(Message.LevelLoading, 0.85f);
            LoadLevelMethod(sceneName);
            Event(Message.LevelLoading, 0.95f);
        }

        protected virtual void LoadLevelMethod(string sceneName)
        { 
            PhotonNetwork.LoadLevel(sceneName);
        }

        protected virtual IEnumerator LoadAsync(string sceneName)
        {
            AsyncOperation loader = SceneManager.LoadSceneAsync(sceneName);

            // Reports progress every frame until the operation completes.
            while (!loader.isDone)
            {
                Event(Message.LevelLoading, loader.progress);
                yield return null;
            }
        }

        /// <summary>
        /// Runs after every scene load, renewing the Connector and Master subscriptions. The map is
        /// looked up by the lowercase scene name, so only entries whose path equals that name
        /// match; any other scene gets a new simple entry stored under that name so later loads of
        /// it find it.
        /// </summary>
        private void LevelLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            ExtensionsBase.AddSubscriber(StaticType.Connector, this);
            ExtensionsBase.AddSubscriber(StaticType.Master, this);


            InitDictionary(); 

            if (mapsDictionary.TryGetValue(scene.name.ToLower(), out current) == false)
            {
                Debug.LogErrorFormat(this, "{0} is absent in maps, fix it!", scene.name);
                current = new MapEntitySimple(scene.name.ToLower()); 
                mapsDictionary[current.Path] = current;
            }

            // A fallback simple entry always counts as a battle map, so it never enables the
            // cursor here.
            if (current.IsBattle == false)
            {
                //If we are not in battle, enable cursor.
                if (ExtensionsBase.Exists(StaticType.CursorController))
                {
                    ExtensionsBase.Instance<ICursorController>(StaticType.CursorController).EnableCursor(true);
                }
            }

            Event(Message.LevelLoading, 1f);
            Debug.LogFormat(this, "LevelLoaded: current.ID '{0}', current.Path '{1}', current.IsBattle '{2}'!".FormatString("color:orange"), current.ID, current.Path, current.IsBattle);
            // Subscribers receive ID, path, battle flag and the map entry itself.
            Event(Message.LevelLoaded, current.ID, current.Path, current.IsBattle, current);
        } 

        /// <summary>
        /// Unhooks sceneLoaded so the destroyed object is not called on later loads.
        /// </summary>
        void OnDestroy()
        {
            DeleteInstance();
            ExtensionsBase.RemoveSubscriber(StaticType.Console, this);
            SceneManager.sceneLoaded -= LevelLoaded;
        }
        #endregion Private Methods

        #region Public virtual Methods

        /// <summary>
        /// Rebuilds BattleScenes from available battle maps, keeping only those with ID mapId when
        /// that is 0 or more, and returns a random path from it; e.g. with mapId 2 and one matching
        /// map, that map is always chosen.
        /// </summary>
        public virtual string GetRandomMap()
        {
            battleScenes = new List<string>();

            for (int i = 0; i < Maps.Count; i++)
            {
                if (Maps[i].IsBattle && Maps[i].IsAvailable)
                {
                    if (mapId >= 0)
                    {
                        if (Maps[i].ID == mapId)
                        {
                            battleScenes.Add(Maps[i].Path);
                        }
                    }
                    else
                    {
                        battleScenes.Add(Maps[i].Path);
                    }
                }
            }

            return battleScenes.RandomElement();
        }
        #endregion Public virtual Methods
    }
}
