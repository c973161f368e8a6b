/*
 * Button that runs a referenced action when clicked. Start looks the action up by actionId among
 * the Actions references. After the normal UIButton handling, each click charges the action's
 * price to Payer and grants its reward only when Pay returns true.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class UIButtonADS : UIButton
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables
        [SerializeField]
        private string actionId = "actions.getfreepeoples";

        private ReferenceActionBase referenceAction;
        #endregion

        //================================================================================
        // Methods
        //================================================================================
        #region Methods

        protected override void Start()
        {
            base.Start();
            referenceAction = ExtensionsBase.GetRef<ReferenceActionBase>(ReferenceType.Actions, this.actionId);
        }
        
        protected override void OnClick()
        {
            // Runs the UIButton click first, so the sound, hiding and message all come before the
            // payment.
            base.OnClick();
            if (referenceAction.Price.Pay(Payer))
            {
                referenceAction.Reward.Pay(Payer);
            }
        }
        #endregion
    }
}
