/*
 * Named camera that registers with a switcher and can be turned on or off.
 */
using UnityEngine;

namespace CyreLor
{
    public interface ICamera
    {
        string Name { get; }
        bool IsMain { get; }

        void RegisterInSwitcher();
        void UnRegisterInSwitcher();
        void Activate(bool on);
    }
}
