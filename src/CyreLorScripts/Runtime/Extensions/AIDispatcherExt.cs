using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    public class AIDispacther : MonoBehaviour, IAIDispacther
    {
        #region Fields
        [SerializeField] int timeToInstantiation = 10; 
        [SerializeField] int maxBots = 9;
        [SerializeField] int instantiationDelay = 10;
        [SerializeField] int currentBots;

        Coroutine timerRoutine;
        Coroutine spawnRoutine;

        List<ISubscriber> subscribers;
        #endregion

        #region Methods
        public void SetBot(ColliderInfo bot, int team, Data data)
        {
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

                        if (playersCount <= 10)
                        {
                            int max = this.Instance<IConnector>(StaticType.Connector).MaxPlayersCount - this.Instance<IConnector>(StaticType.Connector).PlayersCount;

                            if (playersCount > 1 && max > 3)
                            {
                                max /= Mathf.Min(3, max);
                            }

                            for (int i = 0; i < max; ++i)
                            {
                                AddBot();
                            }
                        }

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
        public void Kill(Vector3 position)
        {
        }

        IEnumerator Spawn()
        {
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
           
            while(currentBots < Mathf.Min(maxBots, this.Instance<IConnector>(StaticType.Connector).MaxPlayersCount))
            {
                int max = this.Instance<IConnector>(StaticType.Connector).MaxPlayersCount - this.Instance<IConnector>(StaticType.Connector).PlayersCount;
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

        public void SetOwner(int oldTeam, int newTeam, CyreLor.BOTS.AI bot)
        {
                    
        }

        void AddBot()
        {
            string botName = string.Format("bot_{0}", currentBots);
            Debug.LogWarningFormat("Bot Connected: {0}", botName);

            ++currentBots;

            ExtensionsBase.Reaction(StaticType.UI, Message.Connected, botName, (8000 + currentBots));
            this.Instance<IConnector>(StaticType.Connector).CheckOnStart();
        }

        #endregion
    }
}
