/*
 * Shows a match countdown as formatted time and hides on request. Start adds the panel to the UI
 * subscriber list and makes it visible, and OnDestroy removes it. Reaction handles Timer, whose
 * int parameter is clamped at zero and passed through ToTime, and HidePanels, whose bool true
 * hides the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelTimer : UIBase, ISubscriber
    {
        [SerializeField] TextMeshProUGUI timer;
        public string Description
        {
            get
            {
                return "PanelTimer";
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
                case Message.Timer:
                    {
                        // Because of the clamp, a late or negative count such as -3 displays the
                        // same as 0.
                        var t = Mathf.Max(0, parameters.Get<int>(0)).ToTime();
                        timer.text = t;
                        break;
                    }
                case Message.HidePanels:
                    gameObject.SetActive(!parameters.Get<bool>(0));
                    break;
            }
        }

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            gameObject.SetActive(true);
        }
        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
        
    }
}
