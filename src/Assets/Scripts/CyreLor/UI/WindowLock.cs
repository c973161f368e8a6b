/*
 * Shows a lock window for research items: when an updated IResearchEntity is in the Locked state,
 * the window opens and its label shows the unlock cost in points.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowLock : Window
    {
        [SerializeField]
        private Text label;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.EntityUpdated:
                    {
                        var item = parameters.Get<IResearchEntity>(0);

                        if (item.State == ItemShopState.Locked)
                        {
                            Show(true);
                            // The translated "iUnlock" template gets the translated point-currency
                            // name and the item's point cost as its first and second format
                            // arguments. Items that are not locked leave the window as it is.
                            label.text = string.Format($"iUnlock".Translate(), $"i{ValutaName.Point}".Translate(), item.Cost.GetCost(ValutaName.Point));
                        }
                        break;
                    }
            }
        }
    }
}
