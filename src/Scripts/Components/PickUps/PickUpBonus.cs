/*
 * Pick-up that hands a buff to a matching receiver. Start makes the object deactivate after
 * interaction. For the Resource type, it replaces the impact type and interactor type with values
 * stored in PickUpStorage under this object's name, and loads the stored settings into the
 * settings container. Interact gives an impact to the first IBuffInteractor with the right
 * interactor type on the touching collider or its children. With no match it returns false, so
 * nothing is sent and the pick-up stays.
 */
using UnityEngine;

namespace CyreLor
{
    public class PickUpBonus : PickUpBase
    {
        [SerializeField]
        private ImpactType type;

        [SerializeField]
        private BuffInteractorType interactorType;

        private ISettingsContainer container;
        private ISettingsContainer Container
        {
            get
            {
                // The component is looked up again on every access; the field only holds the last
                // result.
                container = GetComponent<ISettingsContainer>();
                return container;
            }
        }

        void Start()
        {
            SetActiveAfterInteract = true;
            // Resource works as a marker: after this block, type holds the stored impact type
            // instead.
            if( type == ImpactType.Resource)
            {
                // The lookup key is the GameObject's name, so the object must be named exactly
                // like its storage entry.
                IPickUpSettings data = StaticType.PickUpStorage.Instance<IPickUpStorage>().GetSettings(name);
                type = data.Type;
                interactorType = data.InteractorType;
                if (Container != null)
                {
                    Container.SetSettings(data.Settings);
                }
            }
        }

        protected override bool Interact(Collider collider)
        {
            IBuffInteractor[] buffs = collider.GetComponentsInChildren<IBuffInteractor>();

            if(buffs != null && buffs.Length > 0)
            {
                for(int i = 0 ;i < buffs.Length; i++)
                {
                    if(buffs[i].Type == interactorType)
                    {
                        // Without a settings container the impact is created with null settings.
                        IImpact impact = ImpactFactory.CreateImpact(type, Container != null ? Container.GetSettings() : null);
                        buffs[i].Interact(impact);
                        // Only the first matching interactor receives an impact, and a new impact
                        // is created on each pickup.
                        return true;
                    }
                }
            }


            return false;
        }
    }
}
