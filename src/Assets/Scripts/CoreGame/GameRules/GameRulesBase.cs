/*
 * Shared match flow for the rule processors: tracks loaded players by view ID, keeps teams, and
 * drives the phases WaitingForStart, Game and Result. On the master client, OnPlayerLoaded starts
 * waiting once enough players are in; each phase change is broadcast through the network events
 * dispatcher, and a Timer coroutine counts it down and calls the next step. Every client handles
 * the GamePhase event in Reaction by updating its phase and UI, and on Result waits and then
 * disconnects. Start subscribes to network events and OnDestroy unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public abstract class GameRulesBase : IGameRulesProcessor
    {
        /// <summary>
        /// Seconds counted down both in the waiting phase before the game and in the Result phase
        /// before disconnecting.
        /// </summary>
        [SerializeField]
        private int waitTime = 60;
        
        [SerializeField]
        private int gameTime = 60;

        /// <summary>
        /// Number of loaded players the master needs before it starts the waiting phase.
        /// </summary>
        [SerializeField]
        private int minPlayers = 2;

        [SerializeField]
        private int maxPlayers = 6;

        /// <summary>
        /// Loaded players keyed by Sync.ViewID; a second load with the same ID replaces the entry.
        /// </summary>
        private Dictionary<int, INetPlayer> players = new Dictionary<int, INetPlayer>();

        private Dictionary<int, TeamNet> teams;
        public Dictionary<int, TeamNet> Teams { get { if (teams == null) { teams = new Dictionary<int, TeamNet>(); } return teams; } }
        /// <summary>
        /// Never returns null: an unknown id gets a new empty team stored under that id, so callers
        /// may add players or score without checking.
        /// </summary>
        public TeamNet GetTeam(int id) 
        {
            TeamNet team = null;
            if (Teams.TryGetValue(id, out team) == false)
            {
                team = new TeamNet();
                Teams[id] = team;
            }

            return team;
        }

        public virtual void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.NetEventsDispatcher, this);
        }

        public virtual void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.NetEventsDispatcher, this);
        }

        public string Description 
        { 
            get { return "[GameRulesBase]"; } 
            set { } 
        }

        /// <summary>
        /// Local match phase, set both by the master's own transitions and by received GamePhase
        /// events.
        /// </summary>
        private GamePhase phase;

        /// <summary>
        /// Only network messages are handled; the NetEvent among the parameters selects the case
        /// and the remaining values are read by type or by index.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.NetMessageReceive)
            {
                NetEvent netEvent = parameters.Get<NetEvent>();

                switch (netEvent)
                {
                    case NetEvent.GamePhase:
                        phase = (GamePhase)parameters.Get<int>();
                        // The announcement key is built from the phase name, e.g. "label_Game" for
                        // the Game phase.
                        ExtensionsBase.Reaction(StaticType.UI, Message.Annoncement, "label_" + phase.ToString());
                        switch (phase)
                        {
                            case GamePhase.Game:
                                ExtensionsBase.Reaction(StaticType.UI, Message.Result, false);
                                break;

                            // Each client shows the calculated result and, after waitTime seconds,
                            // calls OnStartExit to disconnect.
                            case GamePhase.Result:
                                ExtensionsBase.Reaction(StaticType.UI, Message.Result, ResultContext.CalculatedResult, true);
                                ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, Timer(waitTime, OnStartExit));
                                break;
                        }
                        break;

                    case NetEvent.Timer:
                        ExtensionsBase.Reaction(StaticType.UI, Message.Timer, parameters.Get<int>(), phase);
                        break;

                    case NetEvent.PlayerDead:
                        OnPlayerDeath(parameters.Get <INetPlayer>(0), parameters.Get<INetPlayer>(1));
                        break;

                    case NetEvent.PlayerInstatiated:
                        OnPlayerLoaded(parameters.Get<INetPlayer>(0));
                        break;

                    case NetEvent.PlayerExit:
                        OnPlayerExit(parameters.Get<int>(0));
                        break;
                }
            }
        }

        public virtual void OnStartGame()
        {
            Debug.LogError("OnStartGame");
            phase = GamePhase.Game;

            ExtensionsBase.Instance<INetEventsDispatcher>(StaticType.NetEventsDispatcher).RaiseEventAll(NetEvent.GamePhase, (int)phase);
            ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, Timer(gameTime, OnEndGame));
        }

        /// <summary>
        /// Only broadcasts Result; the result screen and the exit countdown follow from each
        /// client's Reaction to that event.
        /// </summary>
        public virtual void OnEndGame()
        {
            Debug.LogError("OnEndGame");
            phase = GamePhase.Result;
            ExtensionsBase.Instance<INetEventsDispatcher>(StaticType.NetEventsDispatcher).RaiseEventAll(NetEvent.GamePhase, (int)phase);
        }

        public virtual void OnStartExit()
        {
            Debug.LogError("OnStartExit");
            ExtensionsBase.Reaction(StaticType.Connector, Message.Disconnect);
        }

        /// <summary>
        /// First step of the sequence: broadcasts WaitingForStart and calls OnStartGame after
        /// waitTime seconds.
        /// </summary>
        public virtual void OnStartWaiting()
        {
            Debug.LogError("OnStartWaiting");

            phase = GamePhase.WaitingForStart;
            ExtensionsBase.Instance<INetEventsDispatcher>(StaticType.NetEventsDispatcher).RaiseEventAll(NetEvent.GamePhase, (int)phase);
            ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, Timer(waitTime, OnStartGame));
        }

        /// <summary>
        /// Returns after logging if either player is missing, so overrides that call it first still
        /// need their own null checks.
        /// </summary>
        public virtual void OnPlayerDeath(INetPlayer player, INetPlayer performer)
        {
            if (player == null)
            {
                Debug.LogError("Player is null!");
                return;
            }

            if (performer == null)
            {
                Debug.LogError("Performer is null!");
                return;
            }

            // The last argument is 0 when the killer is on the local client's team and 1
            // otherwise.
            ExtensionsBase.Reaction(StaticType.UI, Message.BattleMessageRequest, performer.NickName, player.NickName, "label_kill", "/Textures/BattleIcons/AssaultRifle01_Icon", performer.TeamID == ExtensionsBase.Instance<IConnector>(StaticType.Connector).Team ? 0 : 1);
        }

        /// <summary>
        /// Every client records and announces the player, but only the master goes on to the start
        /// check. With minPlayers 2, the first load leaves Count at 1 and returns; the second makes
        /// it 2 and, while phase is None, starts waiting; a third finds WaitingForStart and does
        /// nothing.
        /// </summary>
        public virtual void OnPlayerLoaded(INetPlayer player)
        {
            if (player == null)
            {
                return;
            }

            players[player.Sync.ViewID] = player;

            Debug.LogWarningFormat("OnPlayerLoaded: {0}; {1}/{2}",  player.NickName, players.Count,  minPlayers);

            ExtensionsBase.Reaction(StaticType.UI, Message.BattleMessageRequest, player.NickName, "", "label_connected", "/Textures/BattleIcons/AssaultRifle01_Icon", player.TeamID == ExtensionsBase.Instance<IConnector>(StaticType.Connector).Team ? 0 : 1);

            if (ExtensionsBase.Instance<IConnector>(StaticType.Connector).IsMaster == false)
            {
                return;
            }

            if (players.Count < minPlayers)
            {
                return;
            }

            if (phase != GamePhase.None)
            {
                return;
            }

            OnStartWaiting();
        }

        /// <summary>
        /// Unknown view IDs are ignored; a known player is announced as disconnected and dropped
        /// from the players map and from its team's list, while the phase and running timers carry
        /// on.
        /// </summary>
        public virtual void OnPlayerExit(int viewID)
        {
            INetPlayer player = null;
            if (players.TryGetValue(viewID, out player) == false)
            {
                return;
            }

            ExtensionsBase.Reaction(StaticType.UI, Message.BattleMessageRequest, player.NickName, "", "label_disconnected", "/Textures/BattleIcons/AssaultRifle01_Icon", player.TeamID == ExtensionsBase.Instance<IConnector>(StaticType.Connector).Team ? 0 : 1);


            players.Remove(viewID);

            TeamNet team = null;
            if (Teams.TryGetValue(player.TeamID, out team))
            {
                team.Players.Remove(player);
            }
        }

        /// <summary>
        /// Ticks once per second, broadcasting the value after the decrement: time 3 sends 2, 1 and
        /// 0, then runs the callback; time 0 or less runs the callback at once without any
        /// broadcast.
        /// </summary>
        private IEnumerator Timer(int time, Action callback)
        {
            while (time > 0)
            {
                yield return new WaitForSeconds(1);
                time--;
                ExtensionsBase.Instance<INetEventsDispatcher>(StaticType.NetEventsDispatcher).RaiseEventAll(NetEvent.Timer, time);
            }

            callback?.Invoke();
        }
    }
}
