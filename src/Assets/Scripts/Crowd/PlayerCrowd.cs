/*
 * Tracks one crowd: a leader plus the follower AIs recruited into it, so Count is followers plus
 * one. Recruiter calls Add and Remove when units join or are stolen, and each call refreshes the
 * zoom value and notifies OnChange. SetDead releases every follower to neutral and disables
 * recruiting. Start builds a UI anchor above the model, chooses the nickname and registers with
 * the game manager, which ranks players for Position and Reward. Final sends the run result to
 * analytics, but only for the local player.
 */
using CyreLor.PLAYERS;
using CyreLor.BOTS;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

namespace CyreLor
{
    //Class described units. Perform actions through the controller
    public class PlayerCrowd : MonoBehaviourBase, IPlayer
    {
        /// <summary>
        /// Filled by the Controller getter. Start, SendZoom and Final read this field directly,
        /// which relies on Controller having been read first, as Start does through Team.
        /// </summary>
        private IUnitController controller;
        private DataUnitCrowd neutral;

        private Clamper speed;
        private Recruiter recruiter;
        private Color color;
        private ColliderInfo colliderInfo;
        private IGameManager gameManager;
        private DataLong dataMaxCount;
        private DataLong dataPeoplesBonus;

        private AI ai;

        /// <summary>
        /// -1 means no fixed place was set, so Position falls back to the game manager's ranking.
        /// </summary>
        private int position = -1;

        public Clamper Speed
        {
            get
            {
                if(speed == null)
                {
                    speed = Controller.SettingsContainer.GetSetting(SettingName.Speed);
                }

                return speed;
            }
        }

        public Recruiter Recruiter
        {
            get
            {
                if(recruiter == null)
                {
                    recruiter = GetComponentInChildren<Recruiter>();
                }

                return recruiter;
            }
        }

        List<AI> controllers = new List<AI>();

        /// <summary>
        /// SendZoom feeds Count into this clamper and sends its Percent with the zoom message.
        /// </summary>
        Clamper zoomConstraints = new Clamper(1, 1, 200);

        string nick = "";

		public int Position {
			get {
                // With no place set (0 or less), one is added to the game manager's result, so a
                // result of 0 reads as place 1.
                if(position <= 0)
                {
                    return gameManager.GetPosition(this) + 1;
                }

                return position;
			}
            set
            {
                position = value;
            }
        }

		public ReferenceRewardPlace Reward {
			get {

				ReferenceRewardPlace reward = null;

                // Dead players read the reward entry keyed -1. Living players read their place
                // clamped to 1..4, so place 7 reads entry 4. TryGetValue leaves reward null when
                // the key is absent.
                if(IsDead)
                {
                    ReferenceType.Rewards.GetRefs<ReferenceRewardsPlace>()
                                         .ItemsByPlace.TryGetValue(-1, out reward);
				}
                
                else
				{
					ReferenceType.Rewards.GetRefs<ReferenceRewardsPlace>()
										 .ItemsByPlace.TryGetValue(Mathf.Clamp(Position, 1, 4), out reward);
				}

				return reward;
			}
		}

        public void Final(bool timeout = false) {
            // Only the local player updates the stored best count and sends the finish event.
            if (controller.IsMine) {
                if (dataMaxCount.Value < Count) {
                    dataMaxCount.Set(Count);
                }

                Dictionary<string, object> event_params = new Dictionary<string, object>();
                event_params["finish_reason"] = timeout ? "timeout" : "death";
                event_params["player_result"] = Count;
				// This reads the raw field, not Position, so -1 is sent when no place was
				// assigned.
				event_params["player_place"] = position;
                event_params["kills"] = Recruiter.Kills;
                event_params["big_start"] = ReferenceType.Longs.GetData<DataLong>("longs.peoples.bonus").Value > 0;
                event_params["skin_name"] = ReferenceType.Units.GetDatas<DataUnitsCrowd>().Current.ReferenceId;
                event_params["reward"] = Reward.GetAmount(Payer);

                StaticType.Analitycs.Instance<IAnalitycs>().SendEvent("player_run_finish", event_params);
            }
        }

		public Transform Root {
			get;
            set;
		}

		public System.Action OnChange {
			get;
            set;
		}

		public Color Color {
			get
			{
				return color;
			}
		}

		public int Count {
			get
			{
				// The leader counts too: 5 followers give a Count of 6.
				return controllers.Count + 1;
			}
		}

		public bool IsDead {
			get;
            set;
		}

		public AI AI
        {
            get
            {
                if(ai == null)
                {
                    ai = GetComponent<AI>();
                }

                return ai;
            }
        }

        public IUnitController Controller {
			get
			{
                if(controller == null)
                {
                    controller = GetComponent<IUnitController>();
                }

				return controller;
			}
		}

		public int Team {
			get
			{
                return Controller.Team;
			}
		}

		public string Nick
        {
			get
			{
				return nick;
			}
		}

		public void Add(AI ai)
        {
            controllers.Add(ai);
            SendZoom();
            if (OnChange != null)
            {
                OnChange();
            }
        }

        public void Remove(AI ai)
        {
            controllers.Remove(ai);
            SendZoom();

            if (Recruiter != null) {
                // The follower's formation point is also freed in this crowd's Recruiter, so
                // NextPosition can hand it to the next recruit.
                Recruiter.Remove(ai.MainTarget);
            }

            if (OnChange != null)
            {
                OnChange();
            }
        }

        void SendZoom()
        {
            zoomConstraints.Set(Count);

            // The zoom message goes only to the local player and only on multiples of ten: growing
            // from 9 to 10 sends it, 11 does not.
            if (controller.IsMine && Count % 10 == 0)
            {
                StaticType.UI.Reaction(Message.Zoom, zoomConstraints.Percent);
            }
        }

        public void SetDead(PlayerCrowd performer)
        {
            // The guard makes repeat calls do nothing, so several hits in a row never release the
            // followers twice.
            if (IsDead)
            {
                return;
            }

            IsDead = true;

            name += " (Dead)";

            // Every follower is neutralised first and the list is cleared afterwards, because
            // SetNeutral itself does not remove it from the list.
            foreach (AI ai in controllers)
            {
                SetNeutral(ai);
            }

            controllers.Clear();

            SendZoom();

            if (OnChange != null)
            {
                OnChange();
            }

            // Disabling the recruiter object stops touch recruiting for the dead crowd.
            Recruiter.gameObject.SetActive(false);

            StaticType.UI.Reaction(Message.Disconnected, Team);

            if(Controller.IsMine) {
                StaticType.UI.Reaction(Message.RequestPage, Page.Respawn, this, performer);
            }
        }

        public void SetNeutral(AI controller)
        {
            if(neutral == null)
            {
                neutral = ReferenceType.Units.GetDatas<DataUnitsCrowd>().Neutral;
            }

            // Clearing Owner and actions detaches the unit. Neutral data resets its look, a null
            // Recruiter makes its Attacker ignore hits, and both objects move to the "Neutral"
            // layer.
            controller.Owner = null;
            controller.ClearActions();
            controller.ColliderInfo.Customizer.SetData(neutral, neutral.Reference.Material);
            controller.ColliderInfo.Attacker.Recruiter = null;
            controller.ColliderInfo.Attacker.gameObject.layer = LayerMask.NameToLayer("Neutral");
            controller.GameObject.layer = LayerMask.NameToLayer("Neutral");
        }

        void Start()
        {
            colliderInfo = GetComponent<ColliderInfo>();
            // The UI anchor sits 5.5 units above the model. Reading Model here creates the model
            // if it does not exist yet.
            Root = new GameObject("UI_Point").transform;
            Root.SetParent(colliderInfo.Model.transform, false);
			Root.localPosition = Vector3.up * 5.5f;

            StartCoroutine(Checker());

            color = StaticType.GameManager.Instance<IGameManager>().GetMaterial(Team).color;

            if(controller.IsMine)
            {
                dataMaxCount = ReferenceType.Longs.GetData<DataLong>("longs.peoples.max");
                dataPeoplesBonus = ReferenceType.Longs.GetData<DataLong>("longs.peoples.bonus");

                string data = ReferenceType.Strings.GetData<DataString>("strings.login").Value;
                // A local login containing "Player" is shown as "Player_0"; any other login is
                // shown as is. Remote players take the controller's name.
                nick = data.Contains("Player") ? "Player_0" : data;
            }

            else
            {
                nick = Controller.Name;
            }

            StaticType.UI.Reaction(Message.Connected, this);
            gameManager = StaticType.GameManager.Instance<IGameManager>();
            gameManager.AddPlayer(gameObject);
        }

        IEnumerator Checker()
        {
            while (true)
            {
                yield return new WaitForSeconds(3f);
            }
        }

        private void OnDestroy()
        {
            // This uses gameManager, which is only assigned in Start.
            StaticType.UI.Reaction(Message.Disconnected, Team);
            gameManager.RemovePlayer(gameObject);
        }
    }
}
