/*
 * Derives the player's rank from the experience resource and reacts when it changes. Start
 * subscribes to UI messages, loads the rank references and extends two or three defined ranks to
 * 100; ProfileLoaded hooks the resource so each change reruns OnExperienceUpdate. A rise calls
 * Reward for every passed level and sends RankUp, a queued LevelUp page and an analytics event;
 * ServerClick clears the current rank, so the next update adopts one silently.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    public class RankSystem : StaticBehaviour, IRankSystem {
		[SerializeField]
		private string expResourceId = "resources.experience";

		private DataResource resource;
		private ReferenceRanks ranks;
		private IRank current;

		public IRank Current {
			get {
				return current;
			}
		}

		public IRank GetRank(int index) {
			if(index < 0) {
				index = 0;
			}

			if(index > ranks.Items.Count - 1) {
				index = ranks.Items.Count - 1;
			}

			return (IRank)ranks.Items[index];
		}

		public override void Reaction(Message type, params object[] parameters) {
			switch(type) {
				case Message.ProfileLoaded: {
					GetInfo();
					break;
				}
				case Message.ServerClick: {
					current = null;
					break;
				}
			}
		}

		public override StaticType StaticType {
			get {
				return StaticType.RankSystem;
			}
		}

		private void Start() {
			StaticType.UI.AddSubscriber(this);
			ranks = ExtensionsBase.GetRefs<ReferenceRanks>(ReferenceType.Ranks);
			InitRanks();
		}

		private void GetInfo() {
			resource = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources).GetItem<DataResource>(expResourceId);
			resource.OnChangedItem += OnExperienceUpdate;
			OnExperienceUpdate();
		}

		private void InitRanks() {
			// Each generated rank is the sum of the two before it, with level i + 1, until there
			// are 100.
			if(ranks.Items.Count < 4 && ranks.Items.Count >= 2) {
				var refRanks = ranks.Items.Convert<ReferenceRank>();
				for(int i = refRanks.Count; i < 100; i++) {
					ReferenceRank previous = refRanks[i - 2];
					ReferenceRank current = refRanks[i - 1];

					ReferenceRank rank = previous + current;
					rank.SetLevel(i + 1);

					refRanks.Add(rank);
				}
				
				ranks.Save(refRanks.Convert<ReferenceRank>());
			}
		}

		private IRank RankInit() {
			if(resource == null) {
				return null;
			}

			double value = resource.Value;
			IRank newRank = GetRank(value);

			// Level is 1-based, so Level - 1 is this rank's own index; the next cost comes from
			// the following rank, or from this one at the top.
			int indexOfNext = (int)newRank.Level - 1;
			double expCurrent = newRank.Cost;
			double expNext = ((IRank)ranks.Items[indexOfNext >= (ranks.Items.Count - 1) ? (indexOfNext) : (indexOfNext + 1)]).Cost;
			newRank.Expa = new Clamper((float)expCurrent, (float)value, (float)expNext);

            return newRank;
		}

		/// <summary>
		/// Returns the rank before the first one whose Cost exceeds the value, or the last rank;
		/// e.g. costs 0, 100, 300 and value 150 give index 1.
		/// </summary>
		public IRank GetRank(double current) {
			int index = ranks.Items.Count - 1;
			for(int i = 1; i < ranks.Items.Count; i++) {
				if(((IRank)ranks.Items[i]).Cost > current) {
					index = i - 1;
					break;
				}
			}

			return GetRank(index);
		}

		private void OnExperienceUpdate() {
			var newRank = RankInit();
			// Ranks come from the shared list, so the reference comparison spots a level change.
			if(current != newRank) {
				if(current != null) {
					for(long i = current.Level + 1; i <= newRank.Level; i++) {
						((ReferenceRank)ranks.Items[(int)i - 1]).Reward(Payer);
					}
					Event(Message.RankUp, newRank);
					StaticType.EventsQueue.Instance<IEventsQueue>().AddToQueue(StaticType.UI, Message.RequestPage, true, Page.LevelUp, newRank);
					var parameters = new Dictionary<string, object>();
					parameters["level_id"] = newRank.Level;
					StaticType.Analitycs.Instance<IAnalitycs>().SendEvent("level_unlock", parameters);
				}
				current = newRank;
			} else {
				if(newRank.OnUpdate != null) {
					newRank.OnUpdate();
				}
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			if(resource != null) {
				resource.OnChangedItem -= OnExperienceUpdate;
			}
			StaticType.UI.RemoveSubscriber(this);
		}
	}
}
