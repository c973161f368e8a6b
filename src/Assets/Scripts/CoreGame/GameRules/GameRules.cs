/*
 * Scene-level rules component that chooses one processor by the serialized Rules value and
 * forwards Unity lifecycle calls and game events to it. The processor is resolved lazily on the
 * first use of Processor and then kept, so changing rules afterwards has no effect. Start must run
 * for the processor to receive network messages, since that is where it subscribes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class GameRules : StaticBehaviour, IGameRules
    {
        [SerializeField]
        private Rules rules = Rules.TeamDeathmatch;
        
        [SerializeField]
        private TeamDeathmatchProcessor teamDeathmatchProcessor;
        
        [SerializeField]
        private DeathmatchProcessor deathmatchProcessor;
        
        [SerializeField]
        private BattleRoyaleProcessor battleRoyaleProcessor;

        /// <summary>
        /// Cached result of Processor; null until first access.
        /// </summary>
        private IGameRulesProcessor processor;

        public Dictionary<int, TeamNet> Teams { get=> Processor.Teams; }
        protected virtual IGameRulesProcessor Processor
        {
            get
            {
                if (processor == null)
                {
                    switch (rules)
                    {
                        case Rules.TeamDeathmatch:
                            // Uses the inspector-assigned processor with its serialized settings
                            // if present, otherwise a new one with default field values.
                            processor = teamDeathmatchProcessor ?? new TeamDeathmatchProcessor();
                            break;

                        case Rules.Deathmatch:
                            processor = deathmatchProcessor ?? new DeathmatchProcessor();
                            break;

                        case Rules.BattleRoyale:
                            processor = battleRoyaleProcessor ?? new BattleRoyaleProcessor();
                            break;

                        // Any other value leaves processor null, so the switch is tried again on
                        // the next access.
                        default:
                            break;
                    }
                }

                return processor;
            }
        }

        public override StaticType StaticType => StaticType.GameRules;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
        }

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Processor.Start subscribes the processor to the network events dispatcher.
        /// </summary>
        private void Start()
        {
            Processor.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Processor.OnDestroy();
        }

        protected virtual void OnStartGame()
        {
            Processor.OnStartGame();
        }

        protected virtual void OnPlayerLoaded(INetPlayer player)
        {
            Processor.OnPlayerLoaded(player);
        }

        protected virtual void OnPlayerDeath(INetPlayer player, INetPlayer performer)
        {
            Processor.OnPlayerDeath(player, performer);
        }

    }
}
