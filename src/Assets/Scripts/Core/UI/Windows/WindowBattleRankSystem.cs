/*
 * Displays the battle level and one marker per required frag in a grid. RankUp rebuilds the
 * markers, FragUp lights one of them, and Init builds the initial set at level 0 with the count
 * taken from the battle rank system.
 */
using UnityEngine;
using UnityEngine.UI;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowBattleRankSystem : Window
    {
        [SerializeField] private GridLayoutGroup grid = null;
        [SerializeField] private Text level = null;
        /// <summary>
        /// Markers in grid order; index i corresponds to frag number i + 1.
        /// </summary>
        private IItemFrag[] items;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.RankUp:
                    SetFrags(parameters.Get<int>(0), parameters.Get<int>(1));
                    break;
                case Message.FragUp:
                    // FragUp carries a one-based frag number, so 3 lights items[2].
                    SetFrag(parameters.Get<int>(0) - 1);
                    break;
            }
        }

        protected override void Init()
        {
            base.Init();

            SetFrags(0, StaticType.BattleRankSystem.Instance<IBattleRankSystem>().GetData());
        }

        private void SetFrag(int frag)
        {
            // An index past the end is logged and ignored. For example, with 3 markers, FragUp 4
            // gives index 3, and 3 <= 3 stops it here.
            if(items.Length <= frag)
            {
                Debug.LogErrorFormat("{0} to more frags! {1}/{2}", name, items.Length, frag);
                return;
            }

            items[frag].On(true);
        }

        private void SetFrags(int lev, int frags)
        {
            // The label is the translated "iLevel" text followed by the level number, separated by
            // a space.
            level.text = string.Format("{0} {1}", "iLevel".Translate(), lev);

            if (items != null)
            {
                // Old markers are destroyed before the array is replaced, so repeated RankUp
                // messages never leave stale markers in the grid.
                for (int i = 0; i < items.Length; i++)
                    items[i].DestroySelf();
            }

            items = new IItemFrag[frags];
            for (int i = 0; i < frags; i++)
            {
                items[i] = Create<IItemFrag>(UIItemType.ItemFrag, grid.transform);
            }
        }
    }
}
