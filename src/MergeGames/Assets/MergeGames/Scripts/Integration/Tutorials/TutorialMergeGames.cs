/*
 * Registers under StaticType.Tutorial and holds an IsComplete flag that this class never sets
 * itself.
 */
using UnityEngine;

namespace CyreLor
{
    public class TutorialMergeGames : StaticBehaviour, ITutorial
    {
        public bool IsComplete { get; set; }

        public override StaticType StaticType => StaticType.Tutorial;

        void Start()
        {
            
        }
    }
}
