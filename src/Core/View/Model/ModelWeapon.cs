/*
 * Model for weapons. It adds the weapon class used to choose an attachment point, a modules
 * controller and an Animator, and reports ModelType.Weapon.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class ModelWeapon : Model, IWeaponModel
    {
        [SerializeField] private WeaponClass weaponClass;
        [SerializeField] private ModulesController modulesController;
        [SerializeField] private Animator animator;

        #region IWeaponModel

        public Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    // Falls back to an Animator on this object when none is assigned; the one
                    // found is kept for later calls.
                    animator = GetComponent<Animator>();
                }

                return animator;
            }
        }

        public IModulesController ModulesController
        {
            get { return modulesController; }
        }

        public override ModelType Type
        {
            get
            {
                return ModelType.Weapon;
            }
        }

        public WeaponClass WeaponClass
        {
            get { return weaponClass; }
            set { weaponClass = value; }
        }

        #endregion
    }
}
