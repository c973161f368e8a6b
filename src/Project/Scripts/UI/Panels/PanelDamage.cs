/*
 * Tints the screen with a damage overlay that deepens as health falls. On a ParameterChanged
 * message for Health, the overlay's alpha becomes one minus the ratio of the two float parameters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelDamage : UIBase, ISubscriber
    {
        [SerializeField] Image damageImage;
        [SerializeField] Image deathImage;

        public virtual string Description { get { return "[PanelDamage] " + name; } set { this.name = value; } }
        public virtual void Reaction(Message message, params object[] parameters)
        {
            if (message == Message.ParameterChanged)
            {
                if (parameters.Get<SettingName>(0) == SettingName.Health)
                {
                    var color = damageImage.color;
                    // With 25 of 100 health the alpha is 0.75; at full health the overlay is
                    // invisible.
                    color.a = 1 - parameters.Get<float>(0) / parameters.Get<float>(1);
                    damageImage.color = color;
                }
            }
        }

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }
        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
    }
}
