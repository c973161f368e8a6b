/*
 * Assembles a unit at Start. It makes sure a settings container with an HP value exists and
 * initialises the hit point system. It then sets up the movement controller for the chosen type,
 * attaches AI if isAI is set, and initialises the weapon on the "Main Turret" child. AI comes
 * after the controller because InitAI reads the PController component; for Tank that component is
 * the TopDownCar added in InitController.
 */
using UnityEngine;

using CyreLor.BOTS;
using CyreLor.WEAPONS;

namespace CyreLor
{
    public class UnitInitializer : MonoBehaviour
    {
        public ControllerType type;
        public bool isAI;

        void Start()
        {
            Init();
        }

        public void Init()
        {
            SettingsContainer set = gameObject.GetOrAdd<SettingsContainer>();

            // An HP maximum below 0.1 counts as unset and is replaced by a default of 100.
            if (set.GetSetting(SettingName.HP).Max < 0.1f)
            {
                set.SetSetting(SettingName.HP, new Clamper(100f));
            }

            gameObject.GetOrAdd<HitPointsSystem>().Init();

            InitController(set);
            InitAI();
            InitWeapon();
        }

        void InitWeapon()
        {
            // The unit must have a descendant named "Main Turret"; the result is dereferenced at
            // once.
            GameObject turret = transform.FindRecursively("Main Turret").gameObject;
            turret.GetOrAdd<CyreLor.WEAPONS.WeaponInitializer>().Init();
            turret.GetOrAdd<AimingSystemAuto>().Init(transform);
        }

        void InitController(SettingsContainer setCont)
        {
            switch (type)
            {
                case ControllerType.Human:

                    gameObject.GetOrAdd<AnimatorSystemSimple>().Init();
                    // The Human speed is always overwritten with 250, while the Tank branch fills
                    // only values that are still unset.
                    setCont.SetSetting(SettingName.Speed, new Clamper(250));

                    break;

                case ControllerType.Tank:

                    InitRigidBody();
                    // Inside this case the comparison is always true, so TopDownCar is initialised
                    // in tank mode.
                    gameObject.GetOrAdd<TopDownCar>().Init(type == ControllerType.Tank);

                    // Angular speed and speed are set only when their maximum is below 0.1, so
                    // values configured beforehand survive.
                    if (setCont.GetSetting(SettingName.AngularSpeed).Max < 0.1f)
                    {
                        setCont.SetSetting(SettingName.AngularSpeed, new Clamper(0f, 60f, 60f));
                    }

                    if (setCont.GetSetting(SettingName.Speed).Max < 0.1f)
                    {
                        setCont.SetSetting(SettingName.Speed, new Clamper(0f, 20f, 20f));
                    }


                    break;

            }
        }

        void InitAI()
        {
            if (isAI)
            {
                AI ai = new AI(gameObject);
                // The PController must already be on the object; InitAI adds none itself.
                gameObject.GetComponent<PController>().AI = ai;
                ai.Init();
            }
        }

        void InitRigidBody()
        {
            // An existing Rigidbody keeps its own settings; the values below apply only to one
            // created here.
            if (gameObject.GetComponent<Rigidbody>() != null)
            {
                return;
            }

            Rigidbody rig = gameObject.AddComponent<Rigidbody>();

            rig.mass = 750;
            rig.drag = 1;
            rig.angularDrag = 0.4f;
            rig.useGravity = false;
            rig.constraints = RigidbodyConstraints.None;
            // ContinuousDynamic collision detection and extrapolation suit a heavy body (mass 750)
            // that moves fast and turns.
            rig.interpolation = RigidbodyInterpolation.Extrapolate;
            rig.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        }

    }
}
