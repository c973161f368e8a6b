using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The modules of a weapon model (cage, bolt...), each in its slot
    /// </summary>
    public class ModulesController : MonoBehaviour, IModulesController
    {
        [SerializeField] private ModuleSlot[] slots = new ModuleSlot[0];
        [SerializeField] private MonoBehaviour[] modules = new MonoBehaviour[0];

        public IModule GetModule(ModuleSlot slot)
        {
            for (int i = 0; i < slots.Length && i < modules.Length; i++)
            {
                if (slots[i] == slot)
                    return modules[i] as IModule;
            }

            return null;
        }
    }
}
