/*
 * A pickup that hands its GameObject to a weapon switcher on the touching object, and finishes the
 * base pickup only when the switcher accepts it.
 */
using UnityEngine;

namespace CyreLor
{
    public class PickUpWeapon : PickUpBase
    {

        protected override bool Interact(Collider collider, bool force)
        {
            IWeaponSwitcher weaponSwitcher = collider.gameObject.GetComponent<IWeaponSwitcher>();
            if (weaponSwitcher != null)
            {
                Debug.LogFormat(this, "[{0}] Interact: [{1}], Force: [{2}]", name.FormatString("color:green"), collider.name.FormatString("color:cyan"), force.ToString().FormatString("color:white"));
                if (weaponSwitcher.GetWeapon(gameObject, force))
                {
                    // The base call is non-virtual, so it reaches the one-argument Interact in
                    // PickUpBase rather than the override below.
                    base.Interact(collider);
                    return true;
                }
            }
            return false;
        }

        protected override bool Interact(Collider collider)
        {
            return Interact(collider, false);
        }
    }
}
