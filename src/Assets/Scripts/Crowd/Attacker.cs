/*
 * A trigger component on a unit that sends its hits to its Recruiter. When it touches another
 * collider, it looks that collider up in the shared collider container that Start fetched. A gift
 * is collected, and a valid enemy target is passed to Recruiter.SetMine with attack set.
 * Recruiter, Owner and DelayTime are assigned from outside by Recruiter and PlayerCrowd.
 */
using CyreLor.BOTS;
using CyreLor.PLAYERS;
using UnityEngine;

namespace CyreLor
{
    public class Attacker : MonoBehaviour
    {
        /// <summary>
        /// Minimum number of seconds between two hits from this attacker, compared against
        /// Time.time minus DelayTime.
        /// </summary>
        private float time = 0.2f;

        private IColliderInfoContainer container;

        public float DelayTime
        {
            get;
            set;
        }

        public Recruiter Recruiter
        {
            get;
            set;
        }

        public PController Owner
        {
            get;
            set;
        }

        private Recruiter recruiter;
        private PController pController;
        private ISoundSettings soundSettings;

        private void Start()
        {
            soundSettings = GetComponentInParent<ISoundSettings>();
            pController = GetComponentInParent<PController>();
            container = StaticType.CollidersContainer.Instance<IColliderInfoContainer>();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Cooldown check: if DelayTime was stamped at 10.0 and Time.time is 10.15, then 0.15 <
            // 0.2 and the touch is ignored.
            if(Time.time - DelayTime < time)
            {
                return;
            }

            // PlayerCrowd.SetNeutral clears Recruiter, so units released to neutral never attack.
            if(Recruiter == null)
            {
                return;
            }

            ColliderInfo info = container.GetInfo(other);

            if (info == null)
            {
                return;
            }

            if(info.IsGift)
            {
                // Only a player's main unit, or a unit with no AI, collects gifts; followers touch
                // them without effect.
                if(pController.AI == null || pController.AI.Main)
                {
                    info.Gift.Get(pController.IsMine);
                }
                
                return;
            }

            PController other_player_controller = info.PController;

            if(Recruiter.PController == other_player_controller)
            {
                return;
            }

            AI ai = info.AI;

            if (ai != null)
            {
                if (ai.Owner == Owner)
                {
                    return;
                }
            }

            PlayerCrowd targetPlayer = info.Player;

            if(targetPlayer != null)
            {
                // A player whose crowd has followers (Count above 1) cannot be attacked; only a
                // lone leader is a valid target.
                if(targetPlayer.Count > 1)
                {
                    return;
                }
            }

            // The stamp comes before SetMine so the cooldown is already running however SetMine
            // turns out.
            DelayTime = Time.time;
           
            Recruiter.SetMine(info, true);
        }
    }
}
