/*
 * Drives one bot that is not a component itself but wraps a GameObject: the constructor runs
 * Start, which reads speed, PController and layer masks from the object's ColliderInfo. Actions
 * are grouped into one behaviour per AIStatus through AddAction. Update takes the current status's
 * behaviour and runs the head of the action queue each frame. Search looks for an enemy or neutral
 * unit with growing overlap spheres and queues a Follow action toward it. MoveToPoint and Follow
 * turn a target into normalized movement axes on the PController. Aiming and button messages go
 * out to ISubscriber listeners through Event.
 */
namespace CyreLor.BOTS {

	using UnityEngine;
	using UnityEngine.AI;
	using System.Collections.Generic;
	
	[System.Serializable]
	public class AI : IAI, ISender {

		/// <summary>
		/// Key that Update and EndAction use to pick the active behaviour from aiBehaviour.
		/// </summary>
		[SerializeField]
		AIStatus status = AIStatus.Calmness;
		
		[SerializeField]
		NavMeshAgent agent = null;
		[SerializeField]
		AIAction action;
		/// <summary>
		/// In Follow, a unit that is not main stops steering inside this distance. A main unit
		/// reports arrival below about 1.095 times it, so 10 gives roughly 10.95.
		/// </summary>
		[SerializeField]
		[Range(0, 200f)]
		float attackDistance = 10;
        
		[SerializeField]
		[Range(0, 200f)]
		float minimalDistance = 3;

		[SerializeField]
		PController owner;
		[SerializeField]
		Clamper speed;

		[SerializeField]
		string targetName;
		[SerializeField]
		Transform targetTransform;

		[SerializeField]
		PController pController;

		INavigation navigation;
		PlayerCrowd playerCrowdTarget = null;
		
		/// <summary>
		/// Shared result buffer for OverlapSphereNonAlloc, so each query keeps at most 8 hits.
		/// GetEnemy scans every slot, which is why Search clears it first.
		/// </summary>
		Collider[] colliders = new Collider[8];
		 
		/// <summary>
		/// -1 means the mask is not resolved yet; Start fills both masks through LayerMask.GetMask.
		/// </summary>
		int enemiesMask = -1;
		int neutralMask = -1;

		Vector3 point;
		[SerializeField]
		int enemiesFinded = -1;
		bool enabled = true;
        /// <summary>
        /// Search sets this to true when the search ended up on neutrals; EndAction reads it when
        /// it builds the next search.
        /// </summary>
        bool findEnemy = false;
		public ColliderInfo ColliderInfo { get; set; }
		/// <summary>
		/// Counts down in MoveToPoint; the path is rebuilt when it drops below zero, and the timer
		/// is then refreshed.
		/// </summary>
		Clamper pathTimer = new Clamper(2, 4f);
		/// <summary>
		/// Three-point path buffer filled by GetWayNonAlloc. MoveToPoint sets it to null once every
		/// point has been passed.
		/// </summary>
		Vector3[] way = new Vector3[3];

		bool ownerIsNotNull;
		Action currentAction;

		/// <summary>
		/// Start runs right away, so the GameObject must already carry ColliderInfo and a Collider.
		/// </summary>
		public AI (GameObject gameObject) {
			this.GameObject = gameObject;
			Start();
		}

		public List<Vector3> Path {
			get {return path;}
			set { path = value; }
		}

		public bool Enabled {
			get { return enabled; }
			set { enabled = value; }
		}

		public GameObject GameObject { get; set; }
		public bool Neutral { get; set; }
		public Transform MainTarget { get; set; }

		public PController PController {get {return pController;}}
		public Collider Collider {get {return collider;} set{collider = value;}}
		public int AgressionCount { get; set; }
		bool main;
		public bool Main {
			get { return main; }
			set { main = value; }
		}

		/// <summary>
		/// The dispatcher is called before the field changes so it gets the old team and the new
		/// one, with -1 for none. A null owner stops movement. Any other owner flattens the unit to
		/// y = 0. Neutral units get a quarter of the minimum speed, so a min of 4 gives 1.
		/// </summary>
		public PController Owner {
			get { return owner; }
			set {
				ExtensionsBase.Instance<IAIDispacther>(StaticType.AIDispatcher).SetOwner(owner == null ? -1 : owner.Team, value == null ? - 1 : value.Team, this);
				owner = value;
				
				if (agent != null)
					GameObject.Destroy(agent);

				if (owner == null)
					pController.SetAxis(0, 0);
                else
                {
                    if (transform == null)
                        transform = GameObject.transform;

                    Vector3 position = transform.position;
                    position.y = 0;
                    transform.position = position;
                }
				
				Neutral = owner == null;
				speed.current = Neutral ? speed.min / 4 : speed.min;
			}
		}

		public float AttackDistance {
			get { return attackDistance; }
			set {
				attackDistance = value;
				minimalDistance = main ? 0 : 0;
			}
		}

		public int Team { get { return 0; } }
		/// <summary>
		/// The speed and steering settings apply only when the agent is created; later speed
		/// changes do not reach an existing agent.
		/// </summary>
		public NavMeshAgent Agent
		{
			get
			{
				if (agent == null)
				{
					agent = GameObject.GetOrAdd<NavMeshAgent>();
					agent.speed = speed.current;
					agent.angularSpeed = 1000;
					agent.acceleration = 30;
					agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
				}
				return agent;
			}
		}
		
		PlayerCrowd player;
		public PlayerCrowd Player
		{
			get
			{
				if (player == null)
				{
					player = GameObject.GetComponentInParent<PlayerCrowd>();
				}
				return player;
			}
		}

		public T GetComponent<T>() where T : Component
		{
			return GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GameObject.GetComponentInChildren<T>();
		}

		public string Description { get {return "[AI] "; } set {} }

		AnimatorSystemBase animatorSystem;
		
		#region ISender
		List<ISubscriber> subscribers;
		public List<ISubscriber> Subscribers { get{ if (subscribers == null) subscribers = new List<ISubscriber>(); return subscribers; } }

		/// <summary>
		/// Null and duplicate subscribers are ignored, so each one gets a message at most once per
		/// Event.
		/// </summary>
		public void AddSubscriber (ISubscriber subscriber) {
			if (subscriber == null) {
				Debug.LogErrorFormat("Subscriber is null! {0}", Description);
				return;
			}
			if (Subscribers.Contains(subscriber)) return;
				
			Subscribers.Add(subscriber);
		}
		
		public void RemoveSubscriber (ISubscriber subscriber) {
			Subscribers.Remove(subscriber);
		}

		public void Event(Message message, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++)
				Subscribers[i].Reaction(message, parameters);
		}
		#endregion
		Dictionary <AIStatus, AIBehaviour> aiBehaviour;
		List<Action> actionsQueue;

		/// <summary>
		/// A behaviour is created for a status the first time an action arrives for it.
		/// </summary>
		public void AddAction (AIStatus status, Action action)
		{
			if (action == null) {
				Debug.LogError("Action is null for [" + status + "] " + "action " + action + " to " + GameObject.name , GameObject);
				return;
			}
			if (aiBehaviour == null)
				aiBehaviour = new Dictionary<AIStatus, AIBehaviour>();

			AIBehaviour behaviour = null;
			if (!aiBehaviour.TryGetValue(status, out behaviour)) {
				behaviour = new AIBehaviour(status);
				aiBehaviour.Add(status, behaviour);
			}
			behaviour.AddAction(action);
		}

		/// <summary>
		/// The dictionary indexer throws if the current status has no behaviour, and actionsQueue
		/// must already exist. A finished Follow queues a new search. That search hunts enemies
		/// only when the unit is not neutral, its crowd has at least AgressionCount members and the
		/// last search fell back to neutrals.
		/// </summary>
		public void EndAction(Action action) { 
			actionsQueue.Remove(action);
			aiBehaviour[this.status].RemoveAction(action);
			if (action.ActionType == AIAction.Follow)
            {
				AddAction(AIStatus.Calmness, ActionsFactory.CreateSearch(!Neutral && (Player.Count >= AgressionCount && findEnemy), 0.01f, this));
            }
        }

		public Transform Transform { get { return transform; } }

		public void Awake () {
			
        }
		AIBehaviour currentBehaviour;
		int index = 0;
		SettingsContainer settingsContainer;
		List<Vector3> path = null;
		Collider collider;
		Transform transform;

		/// <summary>
		/// ColliderInfo has to be read first because settings, PController and animator all come
		/// from it. When Start runs from the constructor no subscriber can be registered yet, so
		/// the two button events go to an empty list.
		/// </summary>
		public void Start () {
			navigation = ExtensionsBase.Instance<INavigation>(StaticType.Navigation);

			ColliderInfo = GetComponent<ColliderInfo>();
			
			Collider = GameObject.GetComponent<Collider>();
			
			settingsContainer = ColliderInfo.SettingsContainer;
			speed = settingsContainer.GetSetting(SettingName.Speed);
			speed.current = Neutral ? speed.min / 4 : speed.min;

			pController = ColliderInfo.PController;

			animatorSystem = ColliderInfo.PController.AnimatorSystem;
			pathTimer.Reset();

			Event(Message.Button, ButtonKey.Tab, ButtonMode.Down);
			Event(Message.Button, ButtonKey.Walk, ButtonMode.Down);

			if (neutralMask == -1)
				neutralMask = LayerMask.GetMask("Neutral");
            
			if (enemiesMask == -1)
				enemiesMask = LayerMask.GetMask("ActionSphere");
			
			transform = GameObject.transform;
		}

		/// <summary>
		/// Queues the behaviour's priority action and creates the queue on first use.
		/// </summary>
		void SetCurrentBehavior (AIBehaviour behavior) {
			currentBehaviour = behavior;
			if (currentBehaviour == null) return;
			
			if (actionsQueue == null)
				actionsQueue = new List<Action>();
				
			actionsQueue.Add(currentBehaviour.PriorityAction);
		}

		/// <summary>
		/// Neutral units follow a random spawn. Other units try enemies first when asked and fall
		/// back to neutrals. For example, enemy = true with no valid enemy becomes enemy = false,
		/// so findEnemy turns true and the next search after a Follow may hunt enemies again.
		/// Returns false when nothing was queued.
		/// </summary>
		public bool Search (bool enemy) {
			if (Neutral) {
				Transform spawn = GetSpawn();
                if (spawn != null)
                {
                    AddAction(AIStatus.Calmness, ActionsFactory.CreateFollow(spawn, this, 5));
                    return true;
                }
			}
			else {
                
				PController target = null;
				// Stale hits from an earlier query would otherwise count as candidates in
				// GetEnemy's full-buffer scan.
				for (int i = 0; i < colliders.Length; i++)
					colliders[i] = null;
                target = enemy ? GetEnemy() : GetNeutral();
				if (target == null && enemy) {
                    enemy = false;
                    target = GetNeutral();               
                }

				findEnemy = !enemy;
				if (target != null)
				{
					targetTransform = target.Transform;
					targetName = target.name;
					AddAction(AIStatus.Calmness, ActionsFactory.CreateFollow(target, this, Neutral ? 5 : 13));
					return true;
				}
			}

			return false;
        }

		public List<Transform> Spawns { get; set; }
		
		Transform GetSpawn()
		{
			return Spawns.RandomElement();
		}

		/// <summary>
		/// Radius grows in steps of 20, from 20 up to 380. The first step with any hit returns a
		/// random hit among the non-null slots, so the unit takes the nearest ring that has
		/// someone.
		/// </summary>
		PController GetNeutral () {

			for (int p = 1; p < 20; p++) {
				int found = Physics.OverlapSphereNonAlloc(transform.position, p * 20f, colliders, neutralMask);

				AttackDistance = 7;

				int count = 0;
				for (int i = 0; i < found; i++)
					if (colliders[i] != null) count++;

				if (count > 0)
					return colliders[Random.Range(0, count)].GetComponent<PController>();
			}
			return null;
        }

		/// <summary>
		/// Radius grows from 30 to 270 in steps of 30. A hit is skipped if it belongs to a non-main
		/// AI, to this AI, to its own crowd or to a dead crowd. The last candidate looked at stays
		/// subscribed through OnChangePlayer.
		/// </summary>
		PController GetEnemy ()
		{
			for (int p = 1; p < 10; p++)
			{
				enemiesFinded = Physics.OverlapSphereNonAlloc(transform.position, p * 30f, colliders, enemiesMask);

				foreach (Collider collider in colliders)
					if (collider != null)
					{
						ColliderInfo info = collider.GetComponentInParent<ColliderInfo>();
						if (info == null) continue;
                        AI ai = info.AI;
                        if (ai != null && !ai.main) continue;
                        if (ai == this) continue;
						// Unhook the previous crowd before retargeting so only one OnChange
						// handler stays attached.
						if (playerCrowdTarget != null)
							playerCrowdTarget.OnChange -= OnChangePlayer;

						PlayerCrowd player = info.Player;
						if (player == Player || player.IsDead) continue;
						
						playerCrowdTarget = player;

                        if (playerCrowdTarget.IsDead) continue;
						
						playerCrowdTarget.OnChange += OnChangePlayer;
						
						// Only a smaller crowd is attacked: with 8 of our own, a crowd of 5 is
						// accepted and a crowd of 8 is skipped.
						if (playerCrowdTarget.Count >= Player.Count) continue;
						
						AttackDistance = 0;
						return info.PController;
					}
			}
		
			return null;
		}

		public void OnDestroy()
        {
			if (playerCrowdTarget != null)
				playerCrowdTarget.OnChange -= OnChangePlayer;
		}

        /// <summary>
        /// Once the targeted crowd grows to our size or dies, every action is dropped and a search
        /// that only looks for neutrals is queued.
        /// </summary>
        void OnChangePlayer()
        {
			if (playerCrowdTarget == null) return;
            if (playerCrowdTarget.Count >= Player.Count || playerCrowdTarget.IsDead)
            {
				playerCrowdTarget.OnChange -= OnChangePlayer;
				ClearActions();
				AddAction(AIStatus.Calmness, ActionsFactory.CreateSearch(false, 0.01f, this));
			}
                
        }
		
		AIBehaviour GetBehaviour (AIStatus status) {
			if (aiBehaviour == null) return  null;
			AIBehaviour behavior = null;
			aiBehaviour.TryGetValue(status, out behavior);
			return behavior;
		}

		public void Init () {}

		/// <summary>
		/// The first frame after a behaviour exists only selects it. The head of the queue is run
		/// but not removed; EndAction removes it. An empty queue gets the priority action back, and
		/// running resumes next frame.
		/// </summary>
		public void Update() {
			if (!enabled) return;
			if (aiBehaviour == null) return;
			
			if (currentBehaviour == null) {
				SetCurrentBehavior(GetBehaviour(status));
				return;
			}
			if (currentAction == null || currentAction.Ended) {
				if (actionsQueue.Count == 0) {
					if (currentBehaviour.PriorityAction != null)
						actionsQueue.Add(currentBehaviour.PriorityAction);
					return;
				}
				currentAction = actionsQueue[0];
				action = currentAction.ActionType;
			}
			currentAction.Process();
        }

		/// <summary>
		/// Clearing currentAction makes Update take a fresh head from the queue next frame.
		/// </summary>
		public void ClearActions () {
			if (actionsQueue != null)
				actionsQueue.Clear();
			if (currentBehaviour != null)
				currentBehaviour.ClearActions();

			currentAction = null;
		}

		public void OnDrawGizmosSelected() {
			if (path != null)
				for (int i = 1; i < path.Count; i++) {
					Gizmos.color = i == index ? Color.yellow : Color.cyan;
					Gizmos.DrawLine(path[i], path[i - 1]);
					Gizmos.DrawWireSphere(path[i], 0.125f);
				}
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(point, 0.1f);

			if (transform != null) Debug.DrawLine(transform.position, point, Color.yellow);
		}
		
		/// <summary>
		/// Waypoints that are already within stopDistance are skipped. Once every waypoint is used
		/// the way becomes null and the requested point is used. The direction is turned into local
		/// space so SetAxis gets strafe (x) and forward (z). Returns true once the unit is within
		/// stopDistance.
		/// </summary>
		public bool MoveToPoint (Vector3 point, float stopDistance) {
			
			pathTimer.current -= Time.deltaTime;
			if (pathTimer.current < 0)
            {
				ExtensionsBase.Instance<INavigation>(StaticType.Navigation).GetWayNonAlloc(transform.position + Vector3.up * 0.1f, point, this, way);
				pathTimer.Refresh();
			}
			if (way != null)
			{
				
				point = way[index];
				while (Vector3.Distance(point, transform.position) <= stopDistance) {
					index++;
					if (index >= way.Length)
					{
						way = null;
						break;
					}
					point = way[index];
				}
			}

			AimintToPoint(point);

			float dist = Vector3.Distance(transform.position, point);
			
			Vector3 localForward = Vector3.zero;
			if (dist > stopDistance) {
				localForward = (point - transform.position).normalized;
				localForward = transform.InverseTransformDirection(localForward);
			}

			pController.SetAxis(localForward.x, localForward.z);

			return dist <= stopDistance;
		}

		Vector3 dir, direction, wayPosition;

		/// <summary>
		/// Distances ignore height. Past 40 units an owned follower is handed back to neutral.
		/// Between 20 and 40 its collider is off, and within 20 it is back on. A main unit steers
		/// toward the second path point and returns true below attackDistance² × 1.2, so 7 gives
		/// 58.8, about 7.67.
		/// </summary>
		public bool Follow (Vector3 point) {
			this.point = point;

			Vector3 position = pController.position;
			dir.x = point.x - position.x;
			dir.z = point.z - position.z;
			float sqrMagn = GetSqrMagniture(dir);

            if (!main)
            {
                if (sqrMagn > attackDistance * attackDistance)
                {
                    direction.x = dir.x;
                    direction.z = dir.z;
                }
                else
                {
                    direction.x = 0; direction.z = 0;
                }
				if (sqrMagn > 40 * 40)
				{
					if (ownerIsNotNull)
					{
						Owner.ColliderInfo.Player.SetNeutral(this);
						return true;
					}
				}
				else if (sqrMagn > 20 * 20)
				{
					if (collider.enabled) collider.enabled = false;
				}
				else if (!collider.enabled) collider.enabled = true;
			}
			else
			{
				int count = navigation.GetWayNonAlloc(position, point, this, way);
				if (way == null || count < 2)
				{
                    direction.x = dir.x;
                    direction.z = dir.z;
				}
				else
				{
                    direction.x = way[1].x - position.x;
                    direction.z = way[1].z - position.z;
				}
			}
			
			float x = direction.x;
			float z = direction.z;
			
			// A zero vector is passed straight through to avoid dividing by a zero length.
			if (x == 0 && z == 0)
				pController.SetAxis(x, z);
			else
			{
				float one = Mathf.Sqrt(x * x + z * z);
				pController.SetAxis(x / one, z / one);
			}

			if (sqrMagn < attackDistance * attackDistance * 1.2f && main)
				return true;

			return false;
		}
		
		float GetSqrMagniture (Vector3 vector)
		{
			float x = vector.x;
			float z = vector.z;
			return x * x + z * z;
		}

		/// <summary>
		/// Subscribers get a ray from the unit toward the point, plus the point itself.
		/// </summary>
		public void AimintToPoint(Vector3 point)
		{
            Ray ray = new Ray(transform.position, point - transform.position);
			
			Event(Message.Aiming, ray, point);
		}
	}
}
