/*
 * Loads game-mode parameter assets from Resources, indexes them by GameMode and stays registered
 * as a global instance across scene loads. In Awake it survives scene changes and stores itself in
 * StaticContainer. In Start it subscribes to the UI instance and adds that instance as its own
 * subscriber. OnDestroy undoes the UI link and clears the static slot. A ToBattle message can look
 * up mode parameters, and each lookup also replaces CurrentGameParameters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class GameModeContainer : MonoBehaviour, IGameModeContainer
    {
        #region UNITY_FIELDS

        /// <summary>
        /// Resources folder searched for GameModeParameters assets the first time GameModes is
        /// read.
        /// </summary>
        [SerializeField]
        private string gameModesPath = "Entities/Modes";

        #endregion UNITY_FIELDS

        #region FIELDS

        [SerializeField]
        private GameType currentGameType = GameType.Cards;

        /// <summary>
        /// Receivers of Event; the UI instance is added here in Init.
        /// </summary>
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        private IGameModeParameters[] gameModes;
        private IGameModeParameters currentGameParameters;

        /// <summary>
        /// Built on first access through ParametersDictionary, not in Awake.
        /// </summary>
        private Dictionary<GameMode, IGameModeParameters> parametersDictionary;

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Lazily fills the dictionary on first read, so the assets are loaded only when a mode is
        /// first requested.
        /// </summary>
        private Dictionary<GameMode, IGameModeParameters> ParametersDictionary
        {
            get
            {
                if (parametersDictionary == null)
                {
                    FillDictionary();
                }

                return parametersDictionary;
            }
        }

        private IGameModeParameters[] GameModes
        {
            // Loads the assets once and caches the array. An empty folder gives an empty array,
            // which leads to an empty dictionary.
            get => gameModes != null ? gameModes : gameModes = Resources.LoadAll<GameModeParameters>(gameModesPath);
            set => gameModes = value;
        }

        #endregion PROPERTIES

        #region INTERFACES

        #region IGameModeContainer

        /// <summary>
        /// TryGetValue writes straight into currentGameParameters. A lookup therefore also changes
        /// CurrentGameParameters, and a miss sets it to null and returns null after logging.
        /// </summary>
        public IGameModeParameters GetGameModeParameters(GameMode mode)
        {
            if (!ParametersDictionary.TryGetValue(mode, out currentGameParameters))
            {
                Debug.LogError(name + " not contains game mode: " + mode, this);
            }

            return currentGameParameters;
        }

        #endregion IGameModeContainer

        #region IStatic

        public IGameModeParameters CurrentGameParameters
        {
            get => currentGameParameters;
            set => currentGameParameters = value;
        }

        public GameType CurrentGameType
        {
            get => currentGameType;
            set => currentGameType = value;
        }

        #endregion IStatic

        #endregion INTERFACES

        #region METHODS

        private void FillDictionary()
        {
            // When two assets share a Mode, the first one in the loaded array wins and later ones
            // are skipped.
            parametersDictionary = new Dictionary<GameMode, IGameModeParameters>();

            for (int i = 0; i < GameModes.Length; i++)
            {
                if (parametersDictionary.ContainsKey(GameModes[i].Mode))
                {
                    continue;
                }

                parametersDictionary.Add(GameModes[i].Mode, GameModes[i]);
            }
        }

        #region INTERFACES

        #region ISender

        public string Description { get => "[GameModeContainer]"; set { } }

        #region Subscribers
        public List<ISubscriber> Subscribers => subscribers != null ? subscribers : subscribers = new List<ISubscriber>();

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicate registrations are ignored, so each subscriber gets each event once.
            if (subscribers.Contains(subscriber))
            {
                return;
            }

            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        /// <summary>
        /// Subscribers are called in the order they were added, by index.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        #endregion Subscribers
        #endregion ISender

        #region ISubscriber

        public void Reaction(Message type, params object[] parameters)
        {
            // The message must be ToBattle and the boolean read from the parameters must be true.
            // Only then is the mode read from them looked up, which also sets
            // CurrentGameParameters.
            if (type == Message.ToBattle && parameters.Get<bool>(0))
            {
                GetGameModeParameters(parameters.Get<GameMode>(0));
            }
        }
        #endregion ISubscriber

        #region IStatic

        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.GameModeContainer;
        public void SaveInstance() { StaticContainer.Set(StaticType, this); }
        public void DeleteInstance() { StaticContainer.Set(StaticType, null); }

        #endregion IStatic

        #endregion INTERFACES

        #region UNITY_EVENTS

        private void Awake()
        {
            // Keeps the container alive across scene loads, so the StaticContainer entry stays
            // valid.
            DontDestroyOnLoad(gameObject);

            // Registering in Awake makes the instance reachable before any Start runs.
            SaveInstance();
        }

        private void Start()
        {
            // Linking with the UI waits until Start, so the UI instance has had its own Awake.
            Init();
        }

        private void OnDestroy()
        {
            // Unsubscribes from the UI before clearing the static slot.
            StaticType.UI.RemoveSubscriber(this);

            DeleteInstance();
        }

        #endregion UNITY_EVENTS

        #region CUSTOM_EVENTS

        #endregion CUSTOM_EVENTS

        private void Init()
        {
            // Two-way link: the UI receives this container's events, and this container receives
            // the UI's.
            AddSubscriber(StaticType.UI.Instance());
            StaticType.UI.AddSubscriber(this);
        }
        #endregion METHODS
    }
}
