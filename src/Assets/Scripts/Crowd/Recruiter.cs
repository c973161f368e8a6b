/*
 * Recruits units into its owner's crowd and places them in a ring formation around the owner.
 * SetMine is called with attack false when this trigger touches a unit, and with attack true from
 * an Attacker hit. It decides whether the unit is killed, stolen from a smaller crowd, recruited
 * from neutral or refused. An accepted unit gets a free formation point, a new owner, team, layers
 * and look, and is added to PlayerCrowd. Freed points are reused before CreatePoint adds new
 * rings. Start resets the session counters and links this recruiter to the parent's Attacker.
 */
using CyreLor.PLAYERS;
using UnityEngine;
using System.Collections.Generic;
using CyreLor.BOTS;

namespace CyreLor
{
    public class Recruiter : MonoBehaviourBase
    {
        /// <summary>
        /// Slots in the current ring; the count grows by 4 each time a ring fills.
        /// </summary>
        int positionsInLine = 7;
        float positionsSize = 1.5f;

        /// <summary>
        /// Maps each formation point to the controller assigned to it; a null value marks a freed
        /// point.
        /// </summary>
        Dictionary<Transform, PController> points = new Dictionary<Transform, PController>();
        List<Transform> positions = new List<Transform>();

        /// <summary>
        /// Counts down the slots left in the current ring; Start sets it from positionsInLine.
        /// </summary>
        private int currentCount = -1;
        private int kills;

        private DataUnitCrowd dataUnit;
        private CustomizerCrowd customizer;
        private Material material;
        private ISoundSettings soundSettings;
        private IEffectSettings effectSettings;
        private PController pController;
        private AI ai;
        private PlayerCrowd player;
        private Transform effect;
        private ParticleSystem[] particleSystems;
        private Transform pointsRoot;
        private int currentLine;
        private ColliderInfo colliderInfo;
        private DataLong dataRecruitCount;
        private DataLong dataRecruitSessionCount;
        private DataLong dataKillsCount;
        private DataLong dataKillsSessionCount;
        private DataLong dataStealCount;
        private DataLong dataStealSessionCount;
        private bool vibrate;

        public int Kills
        {
            get
            {
                return kills;
            }
        }

        void Start()
        {
            currentCount = positionsInLine;
            currentLine = 1;
            colliderInfo = GetComponentInParent<ColliderInfo>();
            // This routes the parent unit's attacker hits into SetMine, and it relies on
            // ColliderInfo having already found its Attacker.
            colliderInfo.Attacker.Recruiter = this;
            pController = GetComponentInParent<PController>();

            if(pController.IsMine)
            {
                UI.Reaction(Message.Kills, kills);
            }

            if(effectSettings == null)
            {
                effectSettings = GetComponentInParent<IEffectSettings>();

                if(effectSettings != null)
                {
                    effectSettings.SetEffect(EffectTarget.Hit,
                        StaticType.GameManager.Instance<IGameManager>().GetEffect(pController.Team));
                }
            }

            container = StaticType.CollidersContainer.Instance<IColliderInfoContainer>();
            player = GetComponentInParent<PlayerCrowd>();

            pointsRoot = new GameObject("Points_Root").transform;
            pointsRoot.SetParent(transform, false);

            dataRecruitCount = ReferenceType.Longs.GetData<DataLong>("longs.recruits");
            dataKillsCount = ReferenceType.Longs.GetData<DataLong>("longs.kills");
            dataStealCount = ReferenceType.Longs.GetData<DataLong>("longs.steals");

            // The session counters restart at zero each time a Recruiter starts, while the total
            // counters keep growing.
            dataRecruitSessionCount = ReferenceType.Longs.GetData<DataLong>("longs.recruits.session");
            dataRecruitSessionCount.Set(0);

            dataKillsSessionCount = ReferenceType.Longs.GetData<DataLong>("longs.kills.session");
            dataKillsSessionCount.Set(0);

            dataStealSessionCount = ReferenceType.Longs.GetData<DataLong>("longs.steals.session");
            dataStealSessionCount.Set(0);

            vibrate = ReferenceType.Bools.GetData<DataBool>("bools.settings.vibration").Value;
            vibrationSystem = StaticType.VibrationSystem.Instance<IVibrationSystem>();
            soundSettings = StaticType.Sounds.Instance<ISounds>().GameObject.GetComponentInChildren<ISoundSettings>();
        }

        Transform NextPosition
        {
            get
            {
                // The first freed point in dictionary order is reused; a new point is created only
                // when none is free.
                foreach (KeyValuePair<Transform, PController> pair in points)
                {
                    if (pair.Value == null)
                    {
                        return pair.Key;
                    }
                }

                return CreatePoint();
            }
        }

        public PController PController
        {
            get
            {
                return pController;
            }
            set
            {
                pController = value;
            }
        }

        public AI AI
        {
            get
            {
                if(ai == null)
                {
                    ai = (AI)pController.AI;
                }

                return ai;
            }
        }

        public PlayerCrowd Player
        {
            get
            {
                return player;
            }
            set
            {
                player = value;
            }
        }

        public void Remove(Transform transform)
        {
            if (points.ContainsKey(transform))
            {
                // The key stays with a null value so the point can be reused; unknown transforms
                // are ignored.
                points[transform] = null;
            }
        }

        Transform CreatePoint()
        {
            Transform transform = new GameObject("point_" + positions.Count).transform;
            transform.SetParent(pointsRoot);

            // The point lies in a random XZ direction at a radius of 1.5 times the ring number and
            // shifts back half a step per ring beyond the first. It is pushed out to at least 3
            // units. Ring 1 gives radius 1.5, which is raised to 3; ring 3 gives 4.5, shifted back
            // by 1.5.
            float rect = positionsSize * currentLine;
            Vector3 direction = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized;

            direction *= rect;

            direction -= Vector3.forward * (currentLine - 1) * positionsSize * 0.5f;

            if(direction.magnitude < 3)
            {
                direction = direction.normalized * 3;
            }

            transform.localPosition = direction;

            // The count starts at 7 and a new ring begins when it reaches -1. Ring 1 therefore
            // holds 8 points, then positionsInLine becomes 11 and ring 2 holds 12, then ring 3
            // holds 16.
            currentCount--;

            if(currentCount == -1)
            {
                currentLine ++;
                positionsInLine += 4;

                currentCount = positionsInLine;
            }

            positions.Add(transform);

            return transform;
        }

        public CustomizerCrowd Customizer
        {
            get
            {
                if(customizer == null)
                {
                    customizer = GetComponentInParent<ColliderInfo>().Customizer;
                }

                return customizer;
            }
        }

        /// <summary>
        /// Only start
        /// </summary>
        public void SetData(DataUnitCrowd dataUnit, Material material)
        {
            // Recruits are painted with this dataUnit but with the leader Customizer's current
            // material, not the material stored here.
            this.dataUnit = dataUnit;
            this.material = material;
        }

        public Transform SetMine(ColliderInfo other, bool attack = false)
        {
            // Nothing is recruited when there is no controller, when this crowd is dead, when the
            // target is unknown or when the target is one of our own.
            if (pController == null) {
                return null;
            }

            if(player.IsDead)
            {
                return null;
            }

            if(other == null)
            {
                return null;
            }

            PController other_player_controller = other.PController;

            if (other_player_controller == pController)
            {
                return null;
            }

            AI other_ai = other.AI;

            PlayerCrowd other_player = other.Player;

            if (attack)
            {
                // Attacking a leader (a main AI) or a unit with no AI counts as a kill, and the
                // victim's crowd is set dead.
                if (other_ai == null || other_ai.Main)
                {
                    kills++;

                    if (other_player != null)
                    {
                        other_player.SetDead(Player);
                    }

                    if (vibrate)
                        Vibrate(700);

                    if (other_player != null)
                    {
                        StaticType.AIDispatcher.Instance<IAIDispacther>().Kill(other_player.transform.position);

                        if(!other_player.Controller.IsMine) {
                            UI.Reaction(Message.RequestPage, Page.BattleInfo, "label_you_killed".Translate(), other_player, Player);
                        }

                        else {
                            Vibrate(1000);
                        }
                    }

                    // Kill feedback and stats apply only when this crowd is local or its AI's
                    // owner is local.
                    if (pController.IsMine || (AI.Owner != null && AI.Owner.IsMine))
                    {
                        Debug.LogError("Death:" + other.name + "; KILL: " + kills, this);

                        UI.Reaction(Message.Kills, kills);

                        if (soundSettings != null)
                        {
                            soundSettings.Play(EffectTarget.Kill);
                        }

                        if (effectSettings != null)
                        {
                            effectSettings.Play(
                                EffectTarget.Kill,
                                other.transform.position,
                                Quaternion.identity);
                        }

                        if (dataKillsCount != null)
                        {
                            dataKillsCount.Increment(1);
                            dataKillsSessionCount.Increment(1);
                        }
                    }
                }
            }

            // An attacked unit with no AI gets a new AI and its controller is set to uncontrolled,
            // so the killed unit goes on as a follower; a plain touch refuses it.
            if(other_ai == null)
            {
				if (attack)
				{
					other_ai = new AI(other.gameObject);
                    other_player_controller.AI = other_ai;
                    other_player_controller.SetControlled(false);
				}

				else
				{
					return null;
				}
            }

            // Leaders and already owned units can only be taken by an attack; a touch only
            // recruits unowned units.
            if(other_ai.Main || other_ai.Owner != null)
            {
                if(!attack)
                    return null;
            }

            // Stealing works only from a strictly smaller crowd: an owner with 5 against our 6
            // loses the unit, while 6 against 6 is refused. other_player now means the owner's
            // crowd.
            if (other_ai.Owner != null)
            {
                other_player = other_ai.Owner.GetComponent<PlayerCrowd>();

                if(other_player.Count >= player.Count) {
                    return null;
                }

                // Removing the unit there also frees its formation point in that crowd's
                // Recruiter.
                other_player.Remove(other_ai);

                if (pController.IsMine && dataStealCount != null) {
                    dataStealCount.Increment(1);
                    dataStealSessionCount.Increment(1);
                }
            }

            else if(pController.IsMine && dataRecruitCount != null) 
            {
                dataRecruitCount.Increment(1);
                dataRecruitSessionCount.Increment(1);
            }

            // The local recruiter hears pickup and shot sounds; when the losing side is local, it
            // hears pickup and hit sounds instead.
            if (pController.IsMine)
            {
                if(soundSettings != null)
                {
                    soundSettings.Play(EffectTarget.PickUp);
                    soundSettings.Play(EffectTarget.Shot);
                }

                if (vibrate)
                    Vibrate(45);
            }

            else if(other_player_controller.IsMine || 
                (other_ai != null && other_ai.Owner != null && other_ai.Owner.IsMine))
            {
                if(soundSettings != null)
                {
                    soundSettings.Play(EffectTarget.PickUp);
                    soundSettings.Play(EffectTarget.Hit);
                }
            }

            Transform point = NextPosition;

            // The unit follows its point through a Follow action and MainTarget, which
            // PlayerCrowd.Remove later uses to free the point.
            other_ai.Owner = pController;
            other_ai.Main = false;

            other_ai.ClearActions();

            other_ai.AddAction(AIStatus.Calmness, 
                               ActionsFactory.CreateAction(
                                    AIAction.Follow, point, other_ai, -1f));

            other_ai.MainTarget = point;

            // Team and point ownership are set together so the points map shows which controller
            // holds each slot.
            other_player_controller.Team = pController.Team;
            points[point] = other_player_controller;

            // The unit's layer depends on whether this crowd is local. The attacker's layer is
            // named after the team, for example team 2 gives "Player_2".
            other.gameObject.layer = LayerMask.NameToLayer(PController.IsMine ? "PlayerUnit" : "Unit");
            other.Attacker.gameObject.layer = LayerMask.NameToLayer("Player_" + pController.Team);

            CustomizerCrowd customizer = other.Customizer;

            if (customizer != null)
            {
                customizer.SetData(dataUnit, Customizer.Material);
            }

            player.Add(other_ai);

            if(effectSettings != null)
            {
                effectSettings.Play(
                    EffectTarget.Hit,
                    other.transform.position,
                    Quaternion.identity);
            }

            // The recruit's attacker gets a fresh cooldown plus this Recruiter and Owner. Its own
            // hits then recruit into this crowd and skip fellow units, because Attacker compares
            // ai.Owner with Owner.
            other.Attacker.DelayTime = Time.time;
            other.Attacker.Recruiter = this;
            other.Attacker.Owner = pController;
            return point;
        }

        void Vibrate(long milliseconds)
        {
            vibrationSystem.Vibrate(milliseconds);
        }

        void OnTriggerEnter(Collider other)
        {
            // Touch path: attack stays false, so only unowned units can be recruited this way.
            SetMine(container.GetInfo(other));
        }

        private void OnDrawGizmos()
        {
            // In the editor, each created formation point is drawn as a small green sphere.
            Gizmos.color = Color.green;

            foreach(Transform transform in positions)
            {
                Gizmos.DrawSphere(transform.position, 0.25f);
            }
        }
    }
}
