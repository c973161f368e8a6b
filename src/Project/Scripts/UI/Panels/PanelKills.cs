/*
 * Shows the player's kill count and hides along with other panels. It subscribes through the
 * UIBase UI reference in play mode. A Kills message's int updates the text, and HidePanels true
 * hides the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelKills : UIBase, ISubscriber
    {
        [SerializeField] TextMeshProUGUI killsAmountText;
        public string Description
        {
            get
            {
                return "PanelKills";
            }
            set
            {
                this.name = value;
            }
        }

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Kills:
                    {
                        var kills = parameters.Get<int>(0);
                        killsAmountText.text = kills.ToString();
                        break;
                    }

                case Message.HidePanels:
                    gameObject.SetActive(!parameters.Get<bool>(0));
                    break;
            }
        }

        void Start()
        {
            // Start can run outside play mode, and registration is skipped then.
            if (!Application.isPlaying) return;
            UI.AddSubscriber(this);
            gameObject.SetActive(true);
        }
        void OnDestroy()
        {
            // UI may already be gone when the panel is destroyed, hence the check.
            if (UI != null) UI.RemoveSubscriber(this);
        }
    }
}
