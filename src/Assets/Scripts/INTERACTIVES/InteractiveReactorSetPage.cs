/*
 * Use runs the base reactor steps and then requests the serialized UI page, GlobalMap by default.
 */
using UnityEngine;

namespace CyreLor.INTERACTIVES
{
    public class InteractiveReactorSetPage : InteractiveReactor
    {
        [SerializeField]
        private Page page = Page.GlobalMap;
        public override void Use(int playerId)
        {
            base.Use(playerId);

            StaticType.UI.Reaction(Message.RequestPage, page);
        }
    }
}
