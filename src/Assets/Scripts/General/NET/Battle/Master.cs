/*
 * Tracks the battle's networked players by their id, the local player's team, the game phase and
 * the phase timer, all taken from network messages. It subscribes to the net events dispatcher in
 * Start and unsubscribes in OnDestroy, and in between Reaction turns each received NetEvent into
 * local state plus a re-broadcast through Event. Damage and kill reports do not change hit points
 * here; they are forwarded to the HitPointsContainer static instance. Hit-point systems must be
 * registered with AddHPSystem before TransmitKill can find them by transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.NET
{
    /// <summary>
    /// The battle's players by their ids, this player's team, the phase timer and the damage that goes over the network
    /// </summary>
    public class Master : StaticBehaviour, IMaster
    {
        [SerializeField]
        private CustomizeType[] syncItems = new CustomizeType[0];

        [SerializeField]
        private bool teamDamage;

        [SerializeField]
        private bool respawn = true;

        /// <summary>
        /// Its current value is overwritten by each NetEvent.Timer message; the rest of the Clamper
        /// comes from the inspector.
        /// </summary>
        [SerializeField]
        private Clamper timer = new Clamper(0f);

        /// <summary>
        /// Set from the player whose PhotonView is owned by this client when that player is
        /// instantiated.
        /// </summary>
        private int team;
        /// <summary>
        /// Last phase received; it is sent along with every timer event so listeners know which
        /// phase the countdown belongs to.
        /// </summary>
        private GamePhase phase;
        /// <summary>
        /// Keyed by PlayerID; a player instantiated again with the same id replaces the old entry.
        /// </summary>
        private Dictionary<int, INetPlayer> players = new Dictionary<int, INetPlayer>();
        private List<IHitPointsSystem> hpSystems = new List<IHitPointsSystem>();

        public override StaticType StaticType => StaticType.Master;

        public CustomizeType[] SyncItems => syncItems;

        public Clamper Timer { get => timer; set => timer = value; }

        public bool TeamDamage { get => teamDamage; set => teamDamage = value; }

        public bool Respawn { get => respawn; set => respawn = value; }

        public int Team { get => team; set => team = value; }

        /// <summary>
        /// Returns null for an unknown id, since TryGetValue leaves the out value at its default.
        /// </summary>
        public INetPlayer GetPlayerByOwnerID(int id)
        {
            INetPlayer player = null;
            players.TryGetValue(id, out player);
            return player;
        }

        public void AddHPSystem(IHitPointsSystem hpSystem)
        {
            // Keeping each system only once lets a single RemoveHPSystem call unregister it,
            // because List.Remove drops only the first occurrence.
            if (!hpSystems.Contains(hpSystem))
            {
                hpSystems.Add(hpSystem);
            }
        }

        public void RemoveHPSystem(IHitPointsSystem hpSystem)
        {
            hpSystems.Remove(hpSystem);
        }

        /// <summary>
        /// Reports a kill as a hit that takes all the current hit points, with performer 0 and no
        /// collider type. For example, a system with 35 current hit points sends Damage(0, viewID,
        /// 35, None). The lookup compares transforms by reference, so the transform must be the
        /// hit-point system's own root transform.
        /// </summary>
        public void TransmitKill(Transform transform)
        {
            IHitPointsSystem hpSystem = hpSystems.Find(item => item.GameObject.transform == transform);
            if (hpSystem == null)
            {
                Debug.LogErrorFormat(this, "{0} has no hp system of '{1}'", name, transform.GetName());
                return;
            }

            Damage(0, hpSystem.ViewID, hpSystem.HitPoints.current, ColliderType.None);
        }

        public void Damage(int performerId, int targetId, float damage, ColliderType colliderType)
        {
            // The container takes target first and performer third, and the collider type is
            // passed as its int value.
            StaticType.HitPointsContainer.Instance<IHitPointsContainer>().Damage(targetId, damage, performerId, (int) colliderType);
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            // Only network messages are handled; other messages reaching this subscriber are
            // ignored.
            if (message != Message.NetMessageReceive)
            {
                return;
            }

            switch (parameters.Get<NetEvent>(0))
            {
                case NetEvent.PlayerInstatiated:
                    INetPlayer player = parameters.Get<INetPlayer>(0);
                    if (player == null)
                    {
                        return;
                    }

                    // The indexer adds or overwrites, so a repeated instantiation message does not
                    // throw.
                    players[player.PlayerID] = player;

                    // Only the locally owned player sets the team and raises Choose, with its
                    // transform and unit controller.
                    if (player.Transform.GetComponent<PhotonView>().owner == PhotonNetwork.player)
                    {
                        team = player.TeamID;
                        Event(Message.Choose, player.Transform, player.Transform.GetComponent<IUnitController>());
                    }
                    break;

                case NetEvent.PlayerExit:
                    players.Remove(parameters.Get<int>(0));
                    break;

                case NetEvent.PlayerDead:
                    INetPlayer performer = parameters.Get<INetPlayer>(1);
                    // A frag is counted only when the killer is a player other than the victim and
                    // is owned by this client, so self-kills and kills by remote players score
                    // nothing locally.
                    if (performer != null && performer != parameters.Get<INetPlayer>(0) && performer.Transform.GetComponent<PhotonView>().owner == PhotonNetwork.player)
                    {
                        StaticType.Statistics.Reaction(Message.StatisticUpdate, StatisticParameter.Frags, 1f, true);
                        StaticType.BattleRankSystem.Reaction(Message.StatisticUpdate, StatisticParameter.Frags, 1f, true);
                    }
                    break;

                case NetEvent.GamePhase:
                    // The phase arrives as an int and is cast to GamePhase, then sent on as an int
                    // again.
                    phase = (GamePhase) parameters.Get<int>(0);
                    Event(Message.GamePhase, (int) phase);
                    break;

                case NetEvent.Timer:
                    // The int from the network replaces the current value directly.
                    timer.current = parameters.Get<int>(0);
                    Event(Message.Timer, timer.current, (int) phase);
                    break;
            }
        }

        private void Start()
        {
            // Subscribing in Start rather than Awake leaves the dispatcher's own Awake time to
            // register its static instance first.
            StaticType.NetEventsDispatcher.AddSubscriber(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaticType.NetEventsDispatcher.RemoveSubscriber(this);
        }
    }
}
