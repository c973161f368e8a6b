/*
 * Keeps a unit's hit points in the HP setting of its SettingsContainer and runs its hit, death and
 * respawn cycle. Process passes hits to a processor, which is remote when a Master static exists
 * and local otherwise. Damage, called directly or through DamageReceive, lowers the points, raises
 * Hit, reports health to the UI for the local player's unit and calls Death when the points reach
 * the minimum. On the owning copy, Death may announce the death and start a timed respawn. That
 * respawn goes through the HitPointsContainer for a unit with a view ID and otherwise ends in
 * RespawnReceive. Start registers the unit with the containers and Master, and OnDestroy undoes
 * that.
 */
using System.Collections;
using System.Collections.Generic;
using CyreLor.Network;
using UnityEngine;

namespace CyreLor
{
    public class HitPointsSystem : MonoBehaviour, IHitPointsSystem
    {
        #region FIELDS

        /// <summary>
        /// Per-collider entries, read into Dependencies only once, so later edits to this array are
        /// not seen there.
        /// </summary>
        [SerializeField]
        private ColliderDependence[] dependences = new ColliderDependence[0];

        [SerializeField]
        private int team;

        private SettingsContainer container;
        private IHPSystemProcessor processor;
        private PhotonView photonView;
        private Dictionary<Collider, ColliderDependence> dependencies;
        private Collider[] colliders;
        private List<ISubscriber> subscribers;
        /// <summary>
        /// Handle of the pending delayed respawn, kept so that Respawn can stop it; null when no
        /// respawn is pending.
        /// </summary>
        private Coroutine respawnRoutine;

        #endregion FIELDS

        #region PROPERTIES

        private SettingsContainer Container
        {
            get
            {
                if (container == null)
                {
                    container = gameObject.GetOrAdd<SettingsContainer>();
                }
                return container;
            }
        }

        /// <summary>
        /// Chosen on first use and then kept: RemoteHPSystemProcessor if a Master static exists at
        /// that moment, HPSystemProcessor otherwise. Init(this) runs on creation, and Init runs it
        /// again later.
        /// </summary>
        private IHPSystemProcessor Processor
        {
            get
            {
                if (processor == null)
                {
                    if (StaticType.Master.Exists())
                    {
                        processor = new RemoteHPSystemProcessor();
                    }
                    else
                    {
                        processor = new HPSystemProcessor();
                    }
                    processor.Init(this);
                }
                return processor;
            }
        }

        /// <summary>
        /// Looked up on this object and its parents, and the search repeats on each access while
        /// none is found. A unit with no PhotonView counts as mine, never counts as the player, and
        /// has ViewID 0.
        /// </summary>
        private PhotonView PhotonView
        {
            get
            {
                if (photonView == null)
                {
                    photonView = GetComponentInParent<PhotonView>();
                }
                return photonView;
            }
        }

        private bool IsMine
        {
            get { return PhotonView == null || PhotonView.isMine; }
        }

        private bool IsPlayer
        {
            get { return PhotonView != null && PhotonView.owner == PhotonNetwork.player; }
        }

        /// <summary>
        /// Reaching the minimum exactly counts as dead: current 0 with min 0 is dead.
        /// </summary>
        private bool IsDead
        {
            get { return HitPoints.current <= HitPoints.min; }
        }

        /// <summary>
        /// Built on first access. Null entries and entries without a collider are skipped, and when
        /// two entries share a collider the later one wins.
        /// </summary>
        public Dictionary<Collider, ColliderDependence> Dependencies
        {
            get
            {
                if (dependencies == null)
                {
                    dependencies = new Dictionary<Collider, ColliderDependence>();
                    for (int i = 0; i < dependences.Length; i++)
                    {
                        if (dependences[i] != null && dependences[i].Collider != null)
                        {
                            dependencies[dependences[i].Collider] = dependences[i];
                        }
                    }
                }
                return dependencies;
            }
        }

        #endregion PROPERTIES

        #region INTERFACES

        #region IHitPointsSystem

        /// <summary>
        /// If the container has no HP setting yet, a new Clamper(100f) is stored there, so every
        /// later read gets that same object.
        /// </summary>
        public Clamper HitPoints
        {
            get
            {
                Clamper hitPoints = Container.GetSetting(SettingName.HP);
                if (hitPoints == null)
                {
                    hitPoints = new Clamper(100f);
                    Container.SetSetting(SettingName.HP, hitPoints);
                }
                return hitPoints;
            }
        }

        /// <summary>
        /// 0 stands for no network view; Death and RespawnRoutine use it to skip their network
        /// steps.
        /// </summary>
        public int ViewID
        {
            get { return PhotonView != null ? PhotonView.viewID : 0; }
        }

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        /// <summary>
        /// A dead unit ignores hits and returns false, so Death runs only on the hit that crosses
        /// the minimum. For example, current 30, min 0 and damage 50 take current to 0 or below and
        /// trigger Death once.
        /// </summary>
        public bool Damage(int performerId, int colliderType, float damage)
        {
            if (IsDead)
            {
                return false;
            }

            HitPoints.Plus(-damage);

            // Subscribers get a clone, a snapshot that later hits don't change, together with the
            // performer's transform, which is null if it can't be found.
            Event(Message.Hit, HitPoints.Clone(), GetPerformer(performerId));
            SendHitPoints();

            if (IsDead)
            {
                Death(performerId);
            }
            return true;
        }

        #endregion IHitPointsSystem

        #region ITeam

        public int Team
        {
            get { return team; }
            set { team = value; }
        }

        #endregion ITeam

        #region ICollider

        public string Name
        {
            get { return name; }
        }

        public ITeam TeamController
        {
            get { return this; }
        }

        public void Process(int performerId, Collider collider, Settings parameters, Vector3 point, int team)
        {
            // Hits on a dead unit are dropped before the processor sees them.
            if (IsDead)
            {
                return;
            }

            Processor.Process(performerId, collider, parameters, team);
        }

        #endregion ICollider

        #region ISender

        public string Description
        {
            get { return "[HitPointsSystem] " + name; }
            // Setting the description renames the game object itself.
            set { name = value; }
        }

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

        /// <summary>
        /// A null subscriber is logged as an error and ignored, and a subscriber already present is
        /// not added twice.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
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

        public void Event(Message message, params object[] parameters)
        {
            // Count is read on every pass, so a subscriber added during a Reaction is called in
            // the same Event.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion ISender

        #region ISubscriber

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Respawn:
                    Respawn();
                    break;
                // These messages only send the current hit points to the UI again.
                case Message.Choose:
                case Message.ImpactApplied:
                    SendHitPoints();
                    break;
            }
        }

        #endregion ISubscriber

        #endregion INTERFACES

        #region METHODS

        /// <summary>
        /// Revives a dead unit by refreshing its points. The processor is initialised again only if
        /// it already exists, because first use of Processor initialises it anyway.
        /// </summary>
        public void Init()
        {
            if (IsDead)
            {
                HitPoints.Refresh();
            }
            if (processor != null)
            {
                processor.Init(this);
            }
        }

        public void DamageReceive(int performerId, int colliderType, float damage)
        {
            Damage(performerId, colliderType, damage);
        }

        /// <summary>
        /// Moves the unit first. If an IRespawner is present it is told to respawn; Respawn is
        /// called directly only when there is none.
        /// </summary>
        public void RespawnReceive(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);

            IRespawner respawner = GetComponent<IRespawner>();
            if (respawner != null)
            {
                respawner.Reaction(Message.Respawn);
            }
            else
            {
                Respawn();
            }
        }

        private void Respawn()
        {
            // Stops a pending delayed respawn, so that its later RespawnReceive doesn't repeat
            // this respawn.
            if (respawnRoutine != null)
            {
                StopCoroutine(respawnRoutine);
                respawnRoutine = null;
            }

            Processor.Respawn();

            Event(Message.Respawn);
            SendHitPoints();
        }

        private void Death(int performerId)
        {
            Debug.LogWarningFormat(this, "{0} is dead! Performer: {1}", name, performerId);

            // Every copy raises Destroy, but only the owning copy, or one with no PhotonView, goes
            // on to announce the death and schedule a respawn.
            Event(Message.Destroy, DestroyType.HPSystem);

            if (!IsMine)
            {
                return;
            }

            // PlayerDead is raised only for a unit with a view ID, and only when a
            // NetEventsDispatcher exists.
            if (ViewID != 0 && StaticType.NetEventsDispatcher.Exists())
            {
                StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEventAll(NetEvent.PlayerDead, ViewID, performerId);
            }

            IRespawner respawner = GetComponent<IRespawner>();
            if (respawner == null)
            {
                return;
            }
            // With a Master present, its Respawn flag must allow respawning; with no Master, any
            // unit that has an IRespawner is scheduled.
            if (StaticType.Master.Exists() && !StaticType.Master.Instance<IMaster>().Respawn)
            {
                return;
            }
            respawnRoutine = StartCoroutine(RespawnRoutine(respawner));
        }

        private IEnumerator RespawnRoutine(IRespawner respawner)
        {
            // Waits RespawnTime.Max seconds of scaled time, then clears the handle so a later
            // Respawn finds nothing pending.
            yield return new WaitForSeconds(respawner.RespawnTime.Max);
            respawnRoutine = null;

            Transform point = null;
            if (StaticType.RespawnController.Exists())
            {
                point = StaticType.RespawnController.Instance<IRespawnController>().GetPoint(Team, respawner.ObstructionSize);
            }

            // Without a RespawnController, or without a point from it, the unit comes back where
            // it died, facing the same way.
            Vector3 position = point != null ? point.position : transform.position;
            Quaternion rotation = point != null ? point.rotation : transform.rotation;

            // A unit with a view ID hands the respawn to the HitPointsContainer and stops here;
            // other units respawn locally at once.
            if (ViewID != 0 && StaticType.HitPointsContainer.Exists())
            {
                StaticType.HitPointsContainer.Instance<IHitPointsContainer>().Respawn(ViewID, position, rotation);
                yield break;
            }
            RespawnReceive(position, rotation);
        }

        private void SendHitPoints()
        {
            // Only the unit owned by the local player reports its health, sent as the HP clamper's
            // current and Max values.
            if (!IsPlayer)
            {
                return;
            }

            Clamper hitPoints = HitPoints;
            StaticType.UI.Reaction(Message.ParameterChanged, SettingName.Health, hitPoints.current, hitPoints.Max);
        }

        /// <summary>
        /// The same ID is tried first as a Master player's owner ID and then as a PhotonView ID;
        /// the result is null when neither matches.
        /// </summary>
        private Transform GetPerformer(int performerId)
        {
            if (StaticType.Master.Exists())
            {
                INetPlayer player = StaticType.Master.Instance<IMaster>().GetPlayerByOwnerID(performerId);
                if (player != null)
                {
                    return player.Transform;
                }
            }

            PhotonView view = PhotonView.Find(performerId);
            return view != null ? view.transform : null;
        }

        #endregion METHODS

        #region UNITY

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, and this refreshes
        /// the hit points at that time.
        /// </summary>
        private void Reset()
        {
            HitPoints.Refresh();
        }

        private void Start()
        {
            // Child colliders, inactive ones included, are registered against this system, and
            // OnDestroy removes the same array.
            colliders = GetComponentsInChildren<Collider>(true);
            ICollidersContainer collidersContainer = StaticType.CollidersContainer.Instance<ICollidersContainer>();
            if (collidersContainer != null)
            {
                collidersContainer.AddCollidable(colliders, this);
            }

            if (StaticType.HitPointsContainer.Exists())
            {
                StaticType.HitPointsContainer.Instance<IHitPointsContainer>().Register(this);
            }

            // Subscribing to Master lets Master's messages reach Reaction.
            if (StaticType.Master.Exists())
            {
                StaticType.Master.Instance<IMaster>().AddHPSystem(this);
                StaticType.Master.AddSubscriber(this);
            }

            IBuffInteractor buffInteractor = GetComponent<IBuffInteractor>();
            if (buffInteractor != null)
            {
                buffInteractor.AddSubscriber(this);
            }

            // The camera switcher is subscribed to this unit's events only when the unit belongs
            // to the local player.
            if (IsPlayer && StaticType.CameraSwitcher.Exists())
            {
                AddSubscriber(StaticType.CameraSwitcher.Instance());
            }

            // Sends the starting hit points to the UI once registration is done.
            SendHitPoints();
        }

        private void OnDestroy()
        {
            ICollidersContainer collidersContainer = StaticType.CollidersContainer.Instance<ICollidersContainer>();
            // colliders is null if Start never ran, and then nothing is removed.
            if (collidersContainer != null && colliders != null)
            {
                collidersContainer.RemoveCollidable(colliders);
            }

            if (StaticType.HitPointsContainer.Exists())
            {
                StaticType.HitPointsContainer.Instance<IHitPointsContainer>().UnRegister(this);
            }

            if (StaticType.Master.Exists())
            {
                StaticType.Master.Instance<IMaster>().RemoveHPSystem(this);
                StaticType.Master.RemoveSubscriber(this);
            }
        }

        #endregion UNITY
    }
}
