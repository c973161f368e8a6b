/*
 * In-battle pause menu that turns four commands into follow-up messages and hides itself. Resuming
 * or ending the pause asks for the cursor to be locked. Going to base or exiting opens the
 * confirmation dialog with a translated caption and a target page. It subscribes to StaticType.UI
 * and keeps itself drawn above its siblings.
 */
using UnityEngine;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowBattleMenu : Window
    {
        /// <summary>
        /// Not read or written in this class.
        /// </summary>
        private bool isToBase = false;
        public override string Description { get => "[WindowBattleMenu] " + name; set => name = value; }

        public override void Reaction(Message type, params object[] parameters)
        {
            base.Reaction(type, parameters);

            switch (type)
            {
                case Message.ExitMenuReturn:
                    Debug.Log("[WindowBattleMenu] Exit Menu Return command!");
                    Event(Message.LockCursor, true);
                    Hide();
                    break;
                case Message.BattleMenuToBase:
                    Debug.Log("[WindowBattleMenu] To Base command!");
                    // The ApplyExitWindow message carries the caption, a true flag and Page.Base;
                    // the exit variant below sends only the caption and Page.None.
                    Event(Message.ApplyExitWindow, "iToBaseCaption".Translate().ToString(), true, Page.Base);
                    Hide();
                    break;
                case Message.BattleMenuToExit:
                    Debug.Log("[WindowBattleMenu] To Exit command!");
                    Event(Message.ApplyExitWindow, "iExitCaption".Translate().ToString(), Page.None);
                    Hide();
                    break;
                case Message.EndPause:
                    Debug.Log("[WindowBattleMenu] EndPause command!");
                    Event(Message.LockCursor, true);
                    Hide();
                    break;
            }
        }

        protected override void Start()
        {
            base.Start();
            // base.Start already calls Initialize while playing, so it runs twice here. The second
            // Show(false) returns early because onScreen is already false, and the second
            // AddSubscriber on this window is ignored as a duplicate.
            Initialize();
        }

        /// <summary>
        /// Besides the base hide, this registers with StaticType.UI to receive commands and adds
        /// the UI instance as a receiver for this menu's events.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            StaticType.UI.AddSubscriber(this);
            AddSubscriber(StaticType.UI.Instance());
        }

        private void Awake()
        {
            base.Awake();
            // Ordering the menu last at Awake draws it over the rest of the parent from the start;
            // Show repeats this on every change.
            transform.SetAsLastSibling();
        }

        private void Hide()
        {
            Show(false);
        }

        public override void Show(bool show, params object[] parameters)
        {
            base.Show(show, parameters);
            transform.SetAsLastSibling();
        }

        protected override void OnDestroy()
        {
            Debug.Log(name + " OnDestroy", this);
            base.OnDestroy();
            StaticType.UI.RemoveSubscriber(this);
        }
    }
}
