/*
 * Manages AI bots for a match by reacting to connector, network, UI and scene messages. Fake
 * connected bots are added on a timer or before battle. When the game phase starts, team bots and
 * neutral units are spawned, and they are destroyed when the round ends. currentBots is raised by
 * AddBot and SetBot and lowered by Spawn and RemoveBot. AIs turned neutral through SetOwner wait
 * in freed until Kill gives them new spawn points.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    public class AIDispacther : MonoBehaviour, IAIDispacther
    {
        #region Fields
        /// <summary>
        /// Seconds Timer waits after JoinRoom before it starts adding bots.
        /// </summary>
        [SerializeField] int timeToInstantiation = 10; 
        [SerializeField] int maxBots = 9;
        [SerializeField] int instantiationDelay = 10;
        /// <summary>
        /// Raised by AddBot and by SetBot for team bots, lowered by Spawn and RemoveBot, and reset
        /// to zero by DestroyRound.
        /// </summary>
        [SerializeField] int currentBots;
        [SerializeField] int neutralUnits = 20;
        [SerializeField] float spawnRadius = 50f;

        /// <summary>
        /// Kept so PrepareToStartBattle can stop the timer started on JoinRoom.
        /// </summary>
        Coroutine timerRoutine;
        /// <summary>
        /// Non-null once Spawn has started, which keeps a later LevelLoaded from starting a second
        /// copy.
        /// </summary>
        Coroutine spawnRoutine;

        List<ISubscriber> subscribers;
        List<ColliderInfo> units = new List<ColliderInfo>();
        List<CyreLor.BOTS.AI> freed = new List<CyreLor.BOTS.AI>();
        #endregion

        #region Methods
        /// <summary>
        /// Prepares the unit for battle and attaches one new AI to both its controller and its
        /// ColliderInfo; PrepareToBattle must return a PController or the cast throws. Team -1
        /// makes a neutral unit with no owner that uses up to four respawn points within
        /// spawnRadius of where it stands. Any other team makes a main bot and adds one to
        /// currentBots. Both kinds start with a search action in the Calmness state, and the unit
        /// is tracked for DestroyRound.
        /// </summary>
        public void SetBot(ColliderInfo bot, int team, Data data)
        {
            IUnitController controller = StaticType.GameManager.Instance<IGameManager>().PrepareToBattle(bot.gameObject, data.ReferenceId, false, team);

            CyreLor.BOTS.AI ai = new CyreLor.BOTS.AI(bot.gameObject);
            ((PController)controller).AI = ai;
            bot.AI = ai;
            ai.Main = team != -1;

            if (ai.Main)
                currentBots++;
            else
            {
                ai.Owner = null;
                ai.Spawns = StaticType.RespawnController.Instance<IRespawnController>().GetNear(-1, bot.transform.position, spawnRadius, 4);
            }

            ai.AddAction(AIStatus.Calmness, CyreLor.BOTS.ActionsFactory.CreateSearch(false, 0.01f, ai));
            units.Add(bot);
        }

        void SpawnUnit(DataUnitCrowd data, int team)
        {
            // Random point up to 8 units from the centre, applied on X and Z so units spread
            // around the spawn point at its height.
            Vector2 offset = Random.insideUnitCircle * 8f;

            ColliderInfo unit = Instantiate(Resources.Load<ColliderInfo>(data.Reference.Prefab));
            // Neutral units take their data reference ID as the name, and team bots take
            // bot_{team}; for example, team 3 gives bot_3.
            unit.name = team == -1 ? data.ReferenceId : string.Format("bot_{0}", team);
            unit.transform.position = StaticType.RespawnController.Instance<IRespawnController>().GetPoint(-1, 2).position + new Vector3(offset.x, 0, offset.y);
            unit.Model.transform.position = unit.transform.position;
            // Neutral units keep the data's own material, and team units get their team material
            // from the game manager.
            unit.Customizer.SetData(data, team == -1 ? data.Reference.Material : StaticType.GameManager.Instance<IGameManager>().GetMaterial(team));

            SetBot(unit, team, data);
        }

        /// <summary>
        /// Team bots are numbered 1 to maxBots with random crowd data, followed by neutralUnits
        /// neutral ones. With the defaults, that is 9 team bots, raising currentBots by 9, and 20
        /// neutral units.
        /// </summary>
        void SpawnRound()
        {
            DataUnitsCrowd dataUnits = ExtensionsBase.GetDatas<DataUnitsCrowd>(ReferenceType.Units);

            for (int i = 1; i <= maxBots; ++i)
                SpawnUnit(dataUnits.Random, i);

            for (int i = 0; i < neutralUnits; ++i)
                SpawnUnit(dataUnits.Neutral, -1);
        }

        void DestroyRound()
        {
            // Skips units already destroyed elsewhere, which Unity reports as null.
            foreach (ColliderInfo unit in units)
                if (unit != null)
                    Destroy(unit.gameObject);

            units.Clear();
            freed.Clear();
            currentBots = 0;
        }
        #endregion

        #region Properties
        public int CurrentBots => currentBots;
        #endregion

        #region ISender
        public List<ISubscriber> Subscribers {
            get {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }

            if (Subscribers.Contains(subscriber))
                return;

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; ++i)
                Subscribers[i].Reaction(message, parameters);
        }

        public string Description { get => "[AIDispacther] " + name; set => name = value; }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch ( message )
            {
                case Message.NetMessageReceive:
                    NetEvent netEvent = parameters.Get<NetEvent>(0);
                    if(netEvent == NetEvent.StartBattle)
                    {
                    }
                    else if(netEvent == NetEvent.PrepareToStartBattle)
                    {
                        int playersCount = parameters.Get<int>(0);

                        // Bots are only added when the reported player count is 10 or less.
                        if (playersCount <= 10)
                        {
                            int max = this.Instance<IConnector>(StaticType.Connector).MaxPlayersCount - this.Instance<IConnector>(StaticType.Connector).PlayersCount;

                            if (playersCount > 1 && max > 3)
                            {
                                // With more than one player and more than 3 free seats, the seats
                                // are divided by 3; for example, 9 or 10 free seats both give 3
                                // bots.
                                max /= Mathf.Min(3, max);
                            }

                            for (int i = 0; i < max; ++i)
                            {
                                AddBot();
                            }
                        }

                        // The battle is about to start, so the periodic bot timer is stopped.
                        if (timerRoutine != null)
                            StopCoroutine(timerRoutine);
                    }
                    break;
                case Message.LevelLoaded:
                    {
                        if (spawnRoutine == null)
                            spawnRoutine = StartCoroutine(Spawn());
                    } break;
                case Message.JoinRoom:
                    {
                        timerRoutine = StartCoroutine(Timer(timeToInstantiation));
                    } break;
                case Message.GamePhase:
                    if (parameters.Get<GamePhase>(0) == GamePhase.Game)
                        SpawnRound();
                    break;
                case Message.SetPage:
                    if (parameters.Get<Page>(0) == Page.Respawn)
                        DestroyRound();
                    break;
                case Message.ToHangar:
                    DestroyRound();
                    break;
            }
        }
        #endregion

        #region IStatic
        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return StaticType.AIDispatcher; } }
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion

        #region MonoBeh
        private void Awake()
        {
            // Registered in Awake so the instance is in StaticContainer before other components
            // run Start.
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();

            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(StaticType.Connector, this);
            ExtensionsBase.RemoveSubscriber(StaticType.NetEventsDispatcher, this);
            ExtensionsBase.RemoveSubscriber(StaticType.SceneManager, this);
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.Connector, this);
            ExtensionsBase.AddSubscriber(StaticType.NetEventsDispatcher, this);
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ExtensionsBase.AddSubscriber(StaticType.SceneManager, this);
        }
        #endregion

        #region IAIDispatcher 
        /// <summary>
        /// Hands every AI waiting in freed the respawn points near position and restarts its search
        /// action. The list is then emptied so each AI is handled once.
        /// </summary>
        public void Kill(Vector3 position)
        {
            List<Transform> spawns = StaticType.RespawnController.Instance<IRespawnController>().GetNear(-1, position, spawnRadius, 4);

            foreach (CyreLor.BOTS.AI ai in freed)
            {
                ai.Spawns = spawns;
                ai.AddAction(AIStatus.Calmness, CyreLor.BOTS.ActionsFactory.CreateSearch(false, 0.01f, ai));
            }

            freed.Clear();
        }

        IEnumerator Spawn()
        {
            // Each pass asks the connector for one initial spawn and counts one bot down, waiting
            // 3 seconds between spawns until currentBots reaches zero.
            while(currentBots > 0)
            {
                this.Instance<IConnector>(StaticType.Connector).InitialSpawn(true); // Add Bot to the game
                currentBots--;
                Debug.LogWarningFormat("Bot Instantiated: bot_{0}", currentBots);
                yield return new WaitForSeconds(3f);
            }
        }

        IEnumerator Timer(float timeToInstantiate)
        {
            yield return new WaitForSeconds(timeToInstantiate);
           
            // Keeps adding until currentBots reaches the smaller of maxBots and the room's player
            // limit.
            while(currentBots < Mathf.Min(maxBots, this.Instance<IConnector>(StaticType.Connector).MaxPlayersCount))
            {
                int max = this.Instance<IConnector>(StaticType.Connector).MaxPlayersCount - this.Instance<IConnector>(StaticType.Connector).PlayersCount;
                // A fifth of the free seats is added per pass; for example, 12 free seats give 2
                // bots, and fewer than 5 give none that pass.
                max /= 5;
                
                
                for(int i = 0; i < max; ++i)
                {
                    AddBot();
                }
                
                yield return new WaitForSeconds(instantiationDelay);
            }
        }

        public void RemoveBot()
        {
            --currentBots;       
        }

        /// <summary>
        /// Only a move from a real team to neutral (-1) queues the AI for Kill.
        /// </summary>
        public void SetOwner(int oldTeam, int newTeam, CyreLor.BOTS.AI bot)
        {
            if (newTeam == -1 && oldTeam != -1)
                freed.Add(bot);
        }

        void AddBot()
        {
            // The name uses the count before the increment, so the first bot is bot_0.
            string botName = string.Format("bot_{0}", currentBots);
            Debug.LogWarningFormat("Bot Connected: {0}", botName);

            ++currentBots;

            // The UI gets Connected with the bot name and 8000 plus the new count, for example
            // 8001 for the first bot.
            ExtensionsBase.Reaction(StaticType.UI, Message.Connected, botName, (8000 + currentBots));
            this.Instance<IConnector>(StaticType.Connector).CheckOnStart();
        }

        #endregion
    }
}
