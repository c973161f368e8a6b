/*
 * Use gives the item to the current player through the IPickUpItem on this object. When Interact
 * returns true, or there is no pickup component, it removes the interactive and this reactor from
 * the container and reports the use. Unlike the base Use, it plays no animation and ignores
 * oneTime. The pickup component is looked up on first access and cached.
 */
using UnityEngine;

namespace CyreLor.INTERACTIVES
{
    public class InteractiveReactorWeapon : InteractiveReactor
    {
        private IPickUpItem pickUpItem;
        private IPickUpItem PickUpItem
        {
            get
            {
                if (pickUpItem == null)
                {
                    pickUpItem = GetComponent<IPickUpItem>();
                }
                return pickUpItem;
            }
        }

        public override void Use(int playerId)
        {
            Debug.LogFormat(this, "[{0}] use!", this.name.FormatString("color:green"));

            if (PickUpItem == null || PickUpItem.Interact(StaticType.GameManager.Instance<IGameManager>().Current))
            {
                StaticType.InteractiveContainer.Instance<IInteractiveContainer>().RemoveInteractive(this.interactive);
                StaticType.InteractiveContainer.Instance<IInteractiveContainer>().RemoveReactor(this);
                StaticType.InteractiveContainer.Instance<IInteractiveContainer>().UsedReactor(this.ID, playerId);
            }
        }
    }
}
