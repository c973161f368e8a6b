/*
 * Confirmation dialog for a shop operation on an item. A request message whose bool parameter is
 * false fills the title and text and records the entity and operation type. Apply or Cancel then
 * answers with the same message type, a true flag, the stored entity and operation, and whether it
 * was accepted. The object is switched on and off directly with SetActive rather than through
 * Show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowApplyOperation : Window
    {
        [SerializeField] private Text captionTitle = null;
        [SerializeField] private Text captionText = null;
        /// <summary>
        /// Remembered between the request and the answer; until a request arrives it defaults to
        /// Unlock with no entity.
        /// </summary>
        private ItemOperationType operationType = ItemOperationType.Unlock;
        private IShopEntity entity;

        public override string Description { get => "[WindowApplyExit] " + name; set => name = value; }

        public override void Reaction(Message type, params object[] parameters)
        {
            base.Reaction(type, parameters);

            switch (type)
            {
                case Message.ItemShopOperation:
                    // A false bool marks an incoming request; answers carry true, so this window
                    // ignores its own answers if they are routed back.
                    if(!parameters.Get<bool>(0))
                    {
                        captionTitle.text = parameters.Get<string>(0);
                        captionText.text = parameters.Get<string>(1);
                        operationType = parameters.Get<ItemOperationType>(0);
                        entity = parameters.Get<IShopEntity>(0);
                        Debug.Log("[WindowApplyOperation] new request come to " + entity.Name + " with operation " + operationType.ToString());
                        // SetActive bypasses Show, so onScreen is not updated and AfterShow's
                        // event and sound do not run.
                        gameObject.SetActive(true);
                    }
                    break;
                case Message.ItemShopOperationAply:
                    // The final bool tells the receiver whether the operation was accepted; Cancel
                    // sends the same message with false.
                    Event(Message.ItemShopOperation, true, entity, operationType, true);
                    gameObject.SetActive(false);
                    break;
                case Message.ItemShopOperationCancel:
                    Event(Message.ItemShopOperation, true, entity, operationType, false);
                    gameObject.SetActive(false);
                    break;
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        public override void Show(bool show, params object[] parameters)
        {
            base.Show(show, parameters);
            transform.SetAsLastSibling();
        }
    }
}
