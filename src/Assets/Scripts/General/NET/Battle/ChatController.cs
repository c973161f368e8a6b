/*
 * Turns battle messages from the master object into chat entries shared by every client in the
 * room. Only the master client packs the message type, names, an action key, team, headshot flag
 * and weapon id into a Photon RPC. Each client that receives the RPC makes the team relative to
 * its own and raises BattleMessageRequest to its subscribers; Start adds the UI as one of them.
 * Start and OnDestroy pair the subscription to the master object.
 */
using ExitGames.Client.Photon;
using System.Collections.Generic;

namespace CyreLor.NET
{
    public class ChatController : Photon.MonoBehaviour, ISender, ISubscriber
    {
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        public string Description
        {
            get
            {
                return "[ChatController]" + this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (this.subscribers == null)
                {
                    this.subscribers = new List<ISubscriber>();
                }
                return this.subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (this.subscribers.Contains(subscriber))
            {
                return;
            }
            this.subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            this.subscribers.Remove(subscriber);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < this.subscribers.Count; i++)
            {
                this.subscribers[i].Reaction(type, parameters);
            }
        }

        public void Reaction(Message type, params object[] parameters)
        {
            if (type == Message.BattleMessage)
            {
                BattleMessageType battleMessageType = parameters.Get<BattleMessageType>(0);
                string performer = parameters.Get<string>(0);
                string victim = parameters.Get<string>(1);
                // The action key is the enum name with an "i" prefix, so Kill becomes "iKill".
                string action = "i" + battleMessageType.ToString();
                int team = parameters.Get<int>(0);
                bool isHeadShot = parameters.Get<bool>(0);
                int weaponId = parameters.Get<int>(1);

                switch (battleMessageType)
                {
                    case BattleMessageType.Connect:
                        break;
                    case BattleMessageType.Disconnect:
                        break;
                    case BattleMessageType.Kill:
                        break;
                    case BattleMessageType.Death:
                        break;
                    default:
                        break;
                }

                // A null victim is replaced by an empty string, so the RPC always carries a string
                // in that slot.
                if (victim.IsNullOrEmpty())
                {
                    victim = "";
                }

                this.SendRPC(battleMessageType, performer, victim, action, team, isHeadShot, weaponId);
            }
        }
        private void Start()
        {
            // The subscription to the master object is what delivers BattleMessage here; the UI
            // receives the resulting BattleMessageRequest events.
            StaticType.Master.AddSubscriber(this);
            this.AddSubscriber(StaticType.UI.Instance());
        }
        private void OnDestroy()
        {
            StaticType.Master.RemoveSubscriber(this);
        }
        private void SendRPC(BattleMessageType battleMessageType, string performer, string victim, string action, int team, bool isHeadShot, int weaponId)
        {
            // Non-master clients drop the message, so only the master broadcasts.
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }

            // Messages without a performer are never broadcast.
            if (string.IsNullOrEmpty(performer))
            {
                return;
            }

            // PhotonTargets.All also delivers the RPC to the sending master, so its own chat
            // updates through the same ChatMessage path. The enum travels as an int and is cast
            // back on receipt.
            this.photonView.RPC("ChatMessage", PhotonTargets.All, (int)battleMessageType, performer, victim, action, team, isHeadShot, weaponId);

            UnityEngine.Debug.LogWarningFormat("SendRPC: {0}; {1}; {2}; {3}; {4}", performer, victim, action, team, isHeadShot);
        }

        [PunRPC]
        private void ChatMessage(int battleMessageType, string performer, string victim, string action, int team, bool headshot, int weaponId)
        {
            BattleMessageType type = (BattleMessageType)battleMessageType;
            // The team becomes 0 when it equals this client's team and 1 otherwise: team 2 seen by
            // a client on team 2 gives 0, and seen by a client on team 3 gives 1.
            int num = (team == StaticType.Master.Instance<IMaster>().Team) ? 0 : 1;

            this.Event(Message.BattleMessageRequest, type, performer, victim, action, num, headshot, weaponId);
        }
    }
}
