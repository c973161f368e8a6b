/*
 * Keeps one context marker per connected team under root. A Connected UI message creates the
 * marker and a Disconnected message destroys it. The panel stays registered with the UI
 * subscribers from Start to OnDestroy.
 */
namespace CyreLor.UI
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using CyreLor;

    public class PanelContextPlayers : UIBase, ISubscriber
    {
        [SerializeField]
        private Transform root;

        private Dictionary<int, IUIItem> items = new Dictionary<int, IUIItem>();

        #region IPanel
        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Connected:
                    var _new = parameters.Get<PlayerCrowd>(0);

                    if (_new != null)
                    {
                        // Entries are keyed by team, so a second Connected for the same team
                        // replaces the stored entry and leaves the earlier marker untracked.
                        items[_new.Team] = Create(UIItemType.ItemContextPlayer, root, _new);
                    }

                    break;
                case Message.Disconnected:
                    var team = parameters.Get<int>(0);

                    IUIItem item = null;

                    if(items.TryGetValue(team, out item))
                    {
                        item.DestroySelf();
                    }

                    // Removing an unknown team does nothing, so a repeated Disconnected has no
                    // effect.
                    items.Remove(team);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The getter always returns fixed text, while the setter renames the GameObject.
        /// </summary>
        public string Description { get { return "PanelContextPlayers"; } set { name = value; } }
        #endregion

        #region MonoBehaviour

        private void Start()
        {
            AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            RemoveSubscriber(StaticType.UI, this);
        }

        #endregion
    }
}
