/*
 * Base class giving subclasses shared services: Awake fetches the colliders container and
 * vibration system, and the UI and payer properties fetch theirs on first use.
 */
using UnityEngine;

namespace CyreLor.PLAYERS
{
    public class MonoBehaviourBase : MonoBehaviour
    {
        protected IColliderInfoContainer container;
        protected IVibrationSystem vibrationSystem;

        private IUI ui;
        private IPayer payer;

        protected IUI UI
        {
            get
            {
                if (ui == null)
                    ui = StaticType.UI.Instance<IUI>();

                return ui;
            }
        }

        protected IPayer Payer
        {
            get
            {
                if (payer == null)
                    payer = StaticType.ProfileCommon.Instance<IPayer>();

                return payer;
            }
        }

        /// <summary>
        /// A subclass overriding Awake must call base.Awake, or container and vibrationSystem stay
        /// null.
        /// </summary>
        protected virtual void Awake()
        {
            container = StaticType.CollidersContainer.Instance<IColliderInfoContainer>();
            vibrationSystem = StaticType.VibrationSystem.Instance<IVibrationSystem>();
        }
    }
}
