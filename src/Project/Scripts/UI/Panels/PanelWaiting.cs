/*
 * A matchmaking wait screen showing the room's player count and a countdown before battle. Start
 * subscribes it to UI and network event messages and hides it. JoinRoom shows it, and
 * PrepareToStartBattle shows the countdown with its int seconds. StartBattle hides both the panel
 * and the countdown. Connected and PlayerCountChanged refresh the player count from the connector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelWaiting : MonoBehaviour, ISubscriber
    {
        [SerializeField] Text count;
        [SerializeField] Text timer;
        [SerializeField] GameObject timerPanel;
        public string Description { get { return "[PanelWaiting] " + name; } set { this.name = value; } }
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.JoinRoom:
                    Debug.LogError("ToMatchMaker: enable");
                    this.gameObject.SetActive(true);
                    break;

                case Message.NetMessageReceive:

                    // The NetEvent parameter picks the case; other events are ignored.
                    var netEvent = parameters.Get<NetEvent>(0);

                    switch (netEvent)
                    {
                        case NetEvent.PrepareToStartBattle:
                            Debug.LogWarning("PrepareToStartBattle: " + parameters.Get<int>(0));
                            timerPanel.SetActive(true);
                            timer.text = parameters.Get<int>(0).ToString();
                            break;
                        case NetEvent.StartBattle:
                            this.gameObject.SetActive(false);
                            timerPanel.SetActive(false);
                            break;
                    }
                    break;
                // Both messages share one refresh of the player count.
                case Message.Connected:
                case Message.PlayerCountChanged:
                    count.text = ExtensionsBase.Instance<IConnector>(StaticType.Connector).PlayersCount.ToString();
                    break;

            }
        }

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ExtensionsBase.AddSubscriber(StaticType.NetEventsDispatcher, this);
            // Hidden until JoinRoom; subscriptions stay while it is hidden, because only OnDestroy
            // removes them.
            this.gameObject.SetActive(false);
            timerPanel.SetActive(false);
            Debug.LogError("ToMatchMaker: disable", this);
        }

        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(StaticType.NetEventsDispatcher, this);
        }

        void OnEnable()
        {
            // Refreshes the count each time the panel is shown, but only while a Photon room
            // exists.
            if (PhotonNetwork.room != null)
            {
                count.text = ExtensionsBase.Instance<IConnector>(StaticType.Connector).PlayersCount.ToString();
            }
        }
    }
}
