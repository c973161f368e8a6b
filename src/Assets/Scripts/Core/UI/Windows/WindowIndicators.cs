/*
 * Creates in-world UI markers: a damage indicator under root for each Hit message, and a highlight
 * context item under this window for each HighlighlerCreated message. The camera used for damage
 * indicators is taken from the main camera service when first needed, unless one is assigned.
 */
using UnityEngine;
using static CyreLor.ExtensionMethods;

namespace CyreLor.UI
{
    public class WindowIndicators : Window
    {
        [SerializeField] private Transform root = null;
        /// <summary>
        /// Assigned in the inspector or filled on the first Hit, then reused for every later
        /// indicator.
        /// </summary>
        [SerializeField] private Camera camera = null;

        protected override void Start()
        {
            base.Start();

        }

        public override void Show(bool show, params object[] parameters)
        {
            base.Show(show, parameters);
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.Hit)
            {
                if (camera == null)
                    camera = StaticType.MainCamera.Instance<IMainCamera>().Camera;

                // Passes the camera, a world position, a float value and a Transform taken from
                // the message, in that order, to the damage indicator item.
                ExtensionMethods.Create(UIItemType.ItemDamageContext,
                             root,
                             camera,
                             parameters.Get<Vector3>(0),
                             parameters.Get<float>(0),
                             parameters.Get<Transform>(0));
            }
            else if (message == Message.HighlighlerCreated)
            {
                // The highlight item is created under this window's own transform rather than
                // root, with the highlightable object, a bool and a damage handler from the
                // message.
                ExtensionMethods.Create(UIItemType.ItemLoginContext, transform, parameters.Get<IHighlightable>(0), parameters.Get<bool>(0), parameters.Get<IDamageHandler>(0));
            }
        }
    }
}
