/*
 * Shows or hides a single battle information label according to BattleInformation messages,
 * logging Init, Start and each update.
 */
using UnityEngine;
using UnityEngine.UI;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowBattleInformation : Window
    {
        [SerializeField] private Text label = null;

        protected override void Init()
        {
            base.Init();

            Debug.LogFormat(this,"{0}: Init", name); 
        }

        protected override void Start()
        {
            base.Start();

            Debug.LogFormat(this,"{0}: Start", name);
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if(message == Message.BattleInformation)
            {
                var text = parameters.Get<string>(0);
                // A null text hides the label; any other string, including an empty one, shows it
                // with that text.
                if(text == null)
                {
                    label.gameObject.SetActive(false);
                }
                else
                {
                    label.gameObject.SetActive(true);
                    label.text = text;
                }

                Debug.LogFormat(this,"{0}: BattleInformation: {1}", name, text);
            }
        }
    }
}
