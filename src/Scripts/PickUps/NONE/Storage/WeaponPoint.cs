/*
 * A ModelPoint that also stores a serialized, settable WeaponClass.
 */
using UnityEngine;
namespace CyreLor
{
    public class WeaponPoint : ModelPoint
    {

        [SerializeField] WeaponClass weaponClass;
        public WeaponClass WeaponClass
        {
            set { weaponClass = value; }
            get { return weaponClass; }
        }
    }
}
