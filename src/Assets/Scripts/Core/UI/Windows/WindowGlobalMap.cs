/*
 * Responds to ToMatchMaker by disabling the start-battle button, if one is assigned, and asking
 * StaticType.UI for the Battle page.
 */
using UnityEngine;
using UnityEngine.UI;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowGlobalMap : Window
    {
        [SerializeField] private Button startBattleButton = null;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if(message == Message.ToMatchMaker)
            {
                if(startBattleButton != null)
                    startBattleButton.interactable = false;
                StaticType.UI.Reaction(Message.RequestPage, Page.Battle);
            }
        }
    }
}
