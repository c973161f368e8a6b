/*
 * Runs a crowd game mode. When the profile loads, it fetches the unit collection and counters and
 * updates a daily streak. On the base page it spawns the selected unit as a leader, followed by a
 * grid of followers, one for each peoples and bonus count. ToBattle turns the leader into the
 * controlled player, gives each follower a bot and recruits it to the leader, then starts a
 * countdown and spawns gifts. When the countdown ends, players are ranked and the result page is
 * requested. ProfileLoaded must arrive before SetPage or ToBattle, because both use the data
 * fetched there.
 */
using CyreLor.ATTRIBUTES;
using CyreLor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class GameManagerCrowd : GameManager
    {
        //Units
        [SerializeField] private Transform unitRoot;
        /// <summary>
        /// Indexed by team. Index 0 is used for neutral units and for any team past the end of the
        /// array.
        /// </summary>
        [SerializeField] private Material[] materials;
        /// <summary>
        /// Radius of the recruiting sphere that SetActionSphere gives to non-neutral units.
        /// </summary>
        [SerializeField] private float actionRadius = 8f;
        /// <summary>
        /// Applied only to units whose team is not -1.
        /// </summary>
        [SerializeField] private bool canStop = false;

        //Gifts
        [SerializeField] private List<string> dataLongsUnitsUnlock;

        //Private
        private DataUnitCrowd current;
        private DataUnitsCrowd dataUnits;

        /// <summary>
        /// Battle length in seconds, counted down by Timer.
        /// </summary>
        [SerializeField] private int timer = 120;
        private Coroutine timerCoroutine;
        private Coroutine giftsCoroutine;
        private DataLong dataSession;

        [SerializeField] [EffectSelector] private int[] effects;
        [SerializeField] [SoundMixerSelector(new SoundMixer[] { })] private int[] timeSounds;

        [SerializeField] private Clamper giftsCount = new Clamper(3, 8, 8);
        /// <summary>
        /// The leader is always at index 0 and followers come after it. SetCurrent and StartBattle
        /// both rely on that order.
        /// </summary>
        [SerializeField] private List<GameObject> currentGameObjects = new List<GameObject>();

        private List<UnitGift> gifts;
        private DataLong dataDaily;
        private DataLong dataPeoples;
        private DataLong dataPeoplesBonus;
        private DataResource dataTimeDaily;
        /// <summary>
        /// Filled through AddPlayer and RemovePlayer and sorted in place by GetPlayers.
        /// </summary>
        private List<PlayerCrowd> players = new List<PlayerCrowd>();

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.ProfileLoaded:
                    dataUnits = ExtensionsBase.GetDatas<DataUnitsCrowd>(ReferenceType.Units);
                    // Any change to the collection rebuilds the formation and stops the timer, and
                    // so does a change to the bonus counter.
                    dataUnits.OnChangedCollection += UpdateUnit;

                    dataSession = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, "longs.sessions");
                    dataPeoples = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, "longs.peoples");
                    dataPeoplesBonus = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, "longs.peoples.bonus");

                    dataPeoplesBonus.OnChangedItem += UpdateUnit;

                    CheckDaily();
                    break;
                case Message.ItemClick:
                    DataUnitCrowd d = parameters.Get<DataUnitCrowd>(0);
                    SetCurrent(d);
                    break;
                case Message.SetPage:
                    Page p = parameters.Get<Page>(0);
                    switch (p)
                    {
                        case Page.Base:
                            foreach (DataUnitCrowd item in dataUnits.Items)
                            {
                                // Each unit that is available to the payer but not yet shown gets
                                // one congratulation page queued. It is then marked shown so it is
                                // never queued again. Analytics records the reason as "purchase"
                                // when the unit has purchase data and "quest" otherwise.
                                if (!item.Show && item.Available(Payer))
                                {
                                    ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, true, Page.Congratulation, item);
                                    item.SetShow(true);

                                    string reason;
                                    if (item.DataPurchase != null && item.DataPurchase.Count > 0)
                                        reason = "purchase";
                                    else
                                        reason = "quest";

                                    StaticType.Analitycs.Instance<IAnalitycs>().SendEvent("skin_unlock", new Dictionary<string, object> {
                                            { "skin_name", item.ReferenceId },
                                            { "unlock_reason", reason }
                                        });
                                }
                            }

                            // Rebuilds the base formation, then destroys gifts left from the
                            // previous battle.
                            SetCurrent(dataUnits.Current);

                            if (gifts != null)
                            {
                                foreach (UnitGift gift in gifts)
                                    Destroy(gift.gameObject);
                                gifts.Clear();
                            }
                            break;
                        case Page.Respawn:
                            if (timerCoroutine != null)
                                StopCoroutine(timerCoroutine);

                            // Clearing current makes the next SetCurrent skip its early return and
                            // place the leader at the respawn point instead of at the old leader's
                            // position.
                            current = null;
                            break;
                        case Page.Result:
                            current = null;
                            if (timerCoroutine != null)
                                StopCoroutine(timerCoroutine);
                            break;
                        default:
                            break;
                    }

                    break;
                case Message.ToBattle:

                    // Counts one session for each battle started.
                    dataSession.Increment(1);
                    ToBattle();

                    break;
                case Message.ToHangar:
                    // Leaving for the hangar removes the whole formation and resets the bonus
                    // followers to zero.
                    DestroyCurrent();
                    dataPeoplesBonus.Set(0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// First run (stored time 0): the time is set to now and the streak to 1. Between 1 and 2
        /// days since the last update, the streak goes up by one. After more than 2 days, it resets
        /// to 1. Under one day, nothing changes, and the stored time is not moved. For example, 30
        /// h = 108000 s falls between 86400 and 172800, so the streak increments, while 50 h =
        /// 180000 s resets it.
        /// </summary>
        private void CheckDaily()
        {
            dataDaily = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, "longs.daily");
            dataTimeDaily = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.time.daily");

            if (dataTimeDaily.Value == 0)
			{
                dataTimeDaily.Set(ExtensionsBase.CurrentTime());
                dataDaily.Set(1);
                return;
            }

            double secondsSinceLast = ExtensionsBase.CurrentTime() - dataTimeDaily.Value;
            if (secondsSinceLast >= 1 * 24 * 60 * 60 && secondsSinceLast <= 2 * 24 * 60 * 60)
            {
                dataTimeDaily.Set(ExtensionsBase.CurrentTime());
                dataDaily.Increment(1);
            }
            else if (secondsSinceLast > 2 * 24 * 60 * 60)
            {
                dataTimeDaily.Set(ExtensionsBase.CurrentTime());
                dataDaily.Set(1);
            }
        }

        private void DestroyCurrent()
        {
            foreach (var go in currentGameObjects)
                Destroy(go);
            currentGameObjects.Clear();
        }

        /// <summary>
        /// Only unlock counters below 100 are eligible, and with none eligible no gifts appear.
        /// Otherwise a random count of gifts is spawned. Each one is bound to a weighted random
        /// counter and placed at a respawn point, one gift per frame.
        /// </summary>
        private IEnumerator CreateGifts()
        {
            DataLongs dataLongs = ExtensionsBase.GetDatas<DataLongs>(ReferenceType.Longs);

            List<DataLong> giftsDatas = new List<DataLong>();
            foreach (string key in dataLongsUnitsUnlock)
            {
                var item = dataLongs.GetItem<DataLong>(key);
                if (item.Value < 100)
                    giftsDatas.Add(item);
            }

            if (giftsDatas.Count > 0)
            {
                int count = (int)giftsCount.RandomValue();
                for (int i = 0; i < count; i++)
                {
                    if (gifts == null)
                        gifts = new List<UnitGift>();

                    var gift = Instantiate(ResourcesLoader.Load<UnitGift>("Prefabs/Gifts/unit_gift"));
                    gift.Init(giftsDatas.RandomWeightElement(null));
                    gift.transform.position = ExtensionsBase.Instance<IRespawnController>(StaticType.RespawnController).GetPoint(-1, 2).position;
                    gifts.Add(gift);

                    yield return null;
                }
            }
        }

        private void UpdateUnit()
        {
            SetCurrent(dataUnits.Current);

            if (timerCoroutine != null)
                StopCoroutine(timerCoroutine);
        }

        /// <summary>
        /// The null checks cover the case where ProfileLoaded never arrived, so the handlers were
        /// never attached.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            StaticType.UI.RemoveSubscriber(this);

            if (dataUnits != null)
                dataUnits.OnChangedCollection -= UpdateUnit;

            if (dataPeoplesBonus != null)
                dataPeoplesBonus.OnChangedItem -= UpdateUnit;
        }

        /// <summary>
        /// Each tick waits one second and then decrements. At 60, 30 and 10 it plays sound 3, or
        /// the last sound if there are fewer than 4, and shows the time in yellow at 30 seconds or
        /// below. At 3, 2 and 1 it plays sound time-1, falling back to the last one, and shows the
        /// time in red. For example, with two sounds, 3 and 2 both play index 1 and 1 plays index
        /// 0. Every tick also sends Timer.
        /// </summary>
        private IEnumerator Timer(int time)
        {
            while (time > 0)
            {
                yield return new WaitForSeconds(1);

                time--;

                if (timeSounds.Length > 0)
                {
                    if (time == 60 || time == 30 || time == 10)
                    {
                        ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(timeSounds.Length >= 4 ? timeSounds[3] : timeSounds[timeSounds.Length - 1]);
                        UI.Reaction(Message.SetPage, Page.TimeInformer, time + "\n" + "label_sec".Translate(), time <= 30 ? Color.yellow : Color.white);
                    }

                    if (time <= 3 && time >= 1)
                    {
                        ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(timeSounds.Length >= time ? timeSounds[time - 1] : timeSounds[timeSounds.Length - 1]);
                        UI.Reaction(Message.SetPage, Page.TimeInformer, time + "\n" + "label_sec".Translate(), Color.red);
                    }
                }

                UI.Reaction(Message.Timer, time);
            }

            UI.Reaction(Message.GamePhase, GamePhase.Result);

            PlayerCrowd player;
            // Assigns final positions and calls Final on every player before the sorted list goes
            // to the result page.
            List<PlayerCrowd> players = GetPlayers(out player);

            UI.Reaction(Message.RequestPage, Page.Result, players);
        }

        public override void AddPlayer(GameObject player)
        {
            this.players.Add(player.GetComponent<PlayerCrowd>());
        }

        public override void RemovePlayer(GameObject player)
        {
            this.players.Remove(player.GetComponent<PlayerCrowd>());
        }

        /// <summary>
        /// A negative team gets effects[0]. A team below the number of materials gets its own
        /// entry, and any other team gets effects[0].
        /// </summary>
        public override int GetEffect(int team)
        {
            if (team < 0)
                return effects[0];

            if (materials.Length > team)
                return effects[team];

            return effects[0];
        }

        public override int GetPosition(IPlayer player)
        {
            // Zero-based rank after sorting, or -1 if the player is not in the list.
            return GetPlayers().IndexOf((PlayerCrowd)player);
        }

        private List<PlayerCrowd> GetPlayers()
        {
            // Live players come first, ordered by Count from highest to lowest, and dead players
            // come last. For example, live 5, dead 12 and live 9 sort as 9, 5, dead.
            players.Sort((PlayerCrowd one, PlayerCrowd two) =>
            {
                //Dead
                if (one.IsDead)
                {
                    if (two.IsDead)
                        return 0;

                    return 1;
                }
                else if (two.IsDead)
                    return -1;

                return two.Count.CompareTo(one.Count);
            });

            return players;
        }

        private List<PlayerCrowd> GetPlayers(out PlayerCrowd top)
        {
            List<PlayerCrowd> players = GetPlayers();
            top = null;

            for (int i = 0; i < players.Count; i++)
            {
                var player = players[i];
                player.Position = i + 1;

                // Picks the highest Count across all players, dead ones included. On a tie, the
                // player earlier in sorted order wins.
                if (top == null || top.Count < player.Count)
                    top = player;

                player.Final(true);
            }

            return players;
        }

        private void SetCurrent(DataUnitCrowd dataUnit)
        {
            // Skips the rebuild when the same unit is already shown with exactly 1 + peoples +
            // bonus objects.
            if (currentGameObjects.Count > 0 && currentGameObjects.Count == dataPeoples.Value + dataPeoplesBonus.Value + 1 && current == dataUnit)
                return;

            Vector3 position = Vector3.zero;

            if (currentGameObjects.Count > 0)
            {
                // The old leader's position is reused only if a unit was current. Otherwise, as
                // for a leader standing exactly at the origin, the respawn point is used, and if
                // there is no respawn point the position stays at the origin.
                if (current != null)
                    position = currentGameObjects[0].transform.position;

                foreach (var go in currentGameObjects)
                    Destroy(go);
                currentGameObjects.Clear();
            }

            if (position == Vector3.zero)
            {
                Transform point = ExtensionsBase.Instance<IRespawnController>(StaticType.RespawnController).GetPoint(0, 2);

                if (point != null)
                    position = point.position;
            }

            // A null unit leaves the formation empty.
            current = dataUnit;

            if (current != null)
            {
                int rowLenth = 6;
                float offset = 2f;

                ColliderInfo unit = InstantiateUnit(current);
                GameObject go = unit.gameObject;

                if (go == null)
                {
                    Debug.LogErrorFormat(this, "Prefab '{0}' was not found!", current.Reference.Prefab);
                    return;
                }

                go.transform.position = position;
                unit.Model.transform.position = position;
                // The camera follows the leader's model.
                ExtensionsBase.Instance<IMainCamera>(StaticType.MainCamera).SetTarget(unit.Model.transform);
                currentGameObjects.Add(go);

                for (int i = 0; i < dataPeoples.Value + dataPeoplesBonus.Value; i++)
                {
                    unit = InstantiateUnit(current);

                    // Followers stand behind the leader in rows of 6, spaced 2 units apart,
                    // centred on the leader. For example, follower 7 gives v=1, h=1: it is 4 units
                    // back and (1-3+0.5)*2 = -3 along right, so 3 units to the left. Height is
                    // forced to the leader's y.
                    int v = i / rowLenth;
                    int h = i % rowLenth;
                    Vector3 pos = position - go.transform.forward * (1 + v) * offset + go.transform.right * ((h - (rowLenth / 2) + (rowLenth % 2 == 0 ? 0.5f : 0)) * (offset));
                    pos.y = position.y;

                    unit.gameObject.transform.position = pos;
                    unit.Model.transform.position = pos;
                    currentGameObjects.Add(unit.gameObject);
                }
            }
        }

        private ColliderInfo InstantiateUnit(DataUnitCrowd dataUnit)
        {
            // Loads the prefab by its reference path and names the instance after the unit id.
            // Neutral references get material 0, and others get their own material.
            ColliderInfo unit = Instantiate(ResourcesLoader.Load<ColliderInfo>(dataUnit.Reference.Prefab));
            unit.name = dataUnit.ReferenceId;

            unit.Customizer.SetData(dataUnit, dataUnit.Reference.IsNeutral ? GetMaterial(0) : dataUnit.Reference.Material);

            return unit;
        }

        public void ToBattle()
        {
            StartCoroutine(StartBattle());
        }

        /// <summary>
        /// Needs a built formation and a current unit. The battle page is requested and one frame
        /// passes. The leader is then prepared as the local player on team 0, and another frame
        /// passes. Next, each follower gets a neutral bot and is recruited by the leader's
        /// Recruiter, which comes from the action sphere that team 0 receives. Restarting both
        /// coroutines keeps at most one timer and one gift spawner running.
        /// </summary>
        private IEnumerator StartBattle()
        {
            ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Battle);
            yield return null;

            PrepareToBattle(currentGameObjects[0], current.ReferenceId, true, 0);
            yield return null;
            var recruiter = currentGameObjects[0].GetComponentInChildren<Recruiter>();

            for (int i = 1; i < currentGameObjects.Count; i++)
            {
                var unit = currentGameObjects[i].GetComponent<ColliderInfo>();
                StaticType.AIDispatcher.Instance<IAIDispacther>().SetBot(unit, -1, current);
                recruiter.SetMine(unit, false);
            }

            if (timerCoroutine != null)
                StopCoroutine(timerCoroutine);
            timerCoroutine = StartCoroutine(Timer(timer));

            if (giftsCoroutine != null)
                StopCoroutine(giftsCoroutine);
            giftsCoroutine = StartCoroutine(CreateGifts());

            ExtensionsBase.Reaction(StaticType.UI, Message.GamePhase, GamePhase.Game);
        }

        /// <summary>
        /// Missing components are added. Team -1 means neutral: no action sphere, no PlayerCrowd,
        /// CanStop left unchanged, and the Neutral layer. Any other team uses the Player layer, and
        /// its attack sphere goes on Player_&lt;team&gt;.
        /// </summary>
        public override IUnitController PrepareToBattle(GameObject go, string dataUnitId, bool isMe, int team)
        {
            ColliderInfo controller = go.GetOrAdd<ColliderInfo>();

            #region Main scripts

            go.GetOrAdd<SingleNetPlayer>().TeamID = team;

            var PController = go.GetOrAdd<TopDownPController>();
            PController.IsMine = isMe;
            PController.SetControlled(isMe);

            if (team != -1)
                PController.CanStop = canStop;

            SettingsContainer settingsContainer = go.GetOrAdd<SettingsContainer>();

            #endregion

            #region Player settings

            if (team != -1)
            {
                SetActionSphere(go, dataUnitId, team, actionRadius);
                PController.Rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

                PlayerCrowd p = go.GetOrAdd<PlayerCrowd>();
                controller.Player = p;
            }

            #endregion

            controller.Attacker = SetAttackSphere(go, team, 2);
            controller.Collider = controller.Attacker.GetComponent<Collider>();
            controller.PController = PController;
            controller.SettingsContainer = settingsContainer;

            go.layer = LayerMask.NameToLayer(team == -1 ? "Neutral" : "Player");
            controller.Attacker.gameObject.layer = LayerMask.NameToLayer(team == -1 ? "Neutral" : "Player_" + team);

            controller.Init();

            return PController;
        }

        private Attacker SetAttackSphere(GameObject go, int team, float radius)
        {
            // Reuses a child named AttackSphere under this manager if there is one, otherwise
            // creates one, then moves it under the unit while keeping its local pose.
            Transform transform = this.transform.Find("AttackSphere") ?? new GameObject("AttackSphere").transform;
            SphereCollider sphereCollider = transform.gameObject.GetOrAdd<SphereCollider>();
            sphereCollider.radius = radius;
            // Lifts the sphere by half its radius, so radius 2 gives a centre at y = 1.
            sphereCollider.center = new Vector3(0, radius / 2, 0);
            sphereCollider.isTrigger = true;
            transform.SetParent(go.transform, false);

            return transform.gameObject.GetOrAdd<Attacker>();
        }

        public override void SetActionSphere(GameObject go, string dataUnitId, int team, float radius)
        {
            // Follows the same find-or-create and reparent steps as the attack sphere. The
            // Recruiter receives the unit's data and the team's material.
            Transform transform = this.transform.Find("ActionSphere") ?? new GameObject("ActionSphere").transform;
            SphereCollider sphereCollider = transform.gameObject.GetOrAdd<SphereCollider>();
            sphereCollider.radius = radius;
            sphereCollider.isTrigger = true;
            transform.SetParent(go.transform, false);
            transform.gameObject.layer = LayerMask.NameToLayer("ActionSphere");

            transform.gameObject.GetOrAdd<Recruiter>().SetData(ExtensionsBase.GetData<DataUnitCrowd>(ReferenceType.Units, dataUnitId), GetMaterial(team));
        }

        /// <summary>
        /// A negative team, or a team past the end of the array, falls back to materials[0].
        /// </summary>
        public override Material GetMaterial(int team)
        {
            if (team < 0)
                return materials[0];

            if (materials.Length > team && materials.Length > 0)
                return materials[team];

            return materials[0];
        }

        private void PrepareToBase(GameObject go)
        {
            // Only the movement controller is removed. The other components added by
            // PrepareToBattle stay on the object.
            Destroy(go.GetComponent<TopDownPController>());
        }
    }
}
