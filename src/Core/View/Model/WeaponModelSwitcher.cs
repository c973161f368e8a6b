/*
 * Keeps one weapon model per slot on a character. With Message set to None, it shows the current
 * weapon from the weapon data on start and again whenever that collection changes; otherwise it
 * reacts to the configured message as its base does. Each new model replaces the one in the same
 * slot. The model is attached to the WeaponPoint for its weapon class, falling back to the assault
 * rifle point and then to this object.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace CyreLor
{
    public class WeaponModelSwitcher : ModelSwitcher
    {
        [SerializeField] private Vector3 position = new Vector3(-0.22f, 0.025f, 0.15f);
        [SerializeField] private Vector3 rotation = new Vector3(80, 115, 115);
        [SerializeField] private Vector3 scale = new Vector3(2, 2, 2);

        /// <summary>
        /// Child WeaponPoints by class. A non-null value also marks that Init has run.
        /// </summary>
        private Dictionary<WeaponClass, WeaponPoint> points;
        /// <summary>
        /// Current model per slot, so a new weapon in a slot destroys the previous one.
        /// </summary>
        private Dictionary<WeaponSlot, Model> modelsBySlot;

        private DataWeapons dataWeapons;

        private void Init()
        {
            if (points != null)
            {
                return;
            }
            points = new Dictionary<WeaponClass, WeaponPoint>();
            modelsBySlot = new Dictionary<WeaponSlot, Model>();

            // Get all weapon points
            var weaponPoints = GetComponentsInChildren<WeaponPoint>();
            for (int i = 0; i < weaponPoints.Length; i++)
            {
                // Indexer assignment lets a later point with the same class replace an earlier one
                // without an error.
                points[weaponPoints[i].WeaponClass] = weaponPoints[i];
            }
        }

        protected override Model SetModel(params object[] parameters)
        {
            IWeaponEntity entity = parameters.Get<IWeaponEntity>(0);

            // Check entity
            if (entity == null)
            {
                Debug.LogError("Weapon entity is null!");
                return null;
            }

            // Check weapon type
            if (entity.WeaponClass == default(WeaponClass))
            {
                // A default weapon class means nothing is shown. Null is returned without touching
                // the slot's current model.
                return null;
            }

            // Clear weapon info
            Model oldModel = null;
            // modelsBySlot is null until Init has run. Init runs in Start when Message is None, or
            // on the first InstantiateModel.
            if (modelsBySlot != null && modelsBySlot.TryGetValue(entity.Slot, out oldModel))
            {
                oldModel.DestroySelf();
                modelsBySlot.Remove(entity.Slot);
            }

            // Load new model
            Model model = base.SetModel(parameters);
            if (model == null)
            {
                return null;
            }

            // Stored only after a successful load. A failed load leaves the slot empty, because
            // the old model was already destroyed.
            modelsBySlot[entity.Slot] = model;
            return model;
        }

        protected override void Start()
        {
            base.Start();

            if (Message == Message.None)
            {
                // Only the data-driven switcher wires the child animator processor,
                // AnimatorSwitcher and IK controller as subscribers. AddSubscriber ignores any
                // that are missing.
                AddSubscriber(GetComponentInChildren<IAnimatorProcessor>());
                AddSubscriber(GetComponentInChildren<AnimatorSwitcher>());
                AddSubscriber(GetComponentInChildren<IIKController>());

                Init();

                dataWeapons = ReferenceType.Weapons.GetDatas<DataWeapons>();
                if (dataWeapons != null)
                {
                    // dataWeapons.Current becomes the single element of the parameters array, so
                    // it must be an IWeaponEntity for SetModel to read it.
                    Event(Message.ModelInstantiated, SetModel(dataWeapons.Current));
                    dataWeapons.OnChangedCollection += OnChangeDataWeapons;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataWeapons != null)
            {
                // Unsubscribing keeps the collection from calling back into a destroyed switcher.
                dataWeapons.OnChangedCollection -= OnChangeDataWeapons;
            }
        }

        private void OnChangeDataWeapons()
        {
            Event(Message.ModelInstantiated, SetModel(dataWeapons.Current));
        }

        protected override Model InstantiateModel(Model model)
        {
            Init();

            // The prefab must be a ModelWeapon or the cast throws.
            ModelWeapon instance = (ModelWeapon)Instantiate(model);

            WeaponPoint point = null;
            Transform parentTransform = transform;
            // Shop is the point type used when no WeaponPoint matches and the model is parented to
            // this object.
            ModelPointType pointType = ModelPointType.Shop;
            if (points.TryGetValue(instance.WeaponClass, out point))
            {
                parentTransform = point.transform;
                pointType = point.Type;
            }  else if (points.TryGetValue(WeaponClass.AssaultRifle, out point))
            {
                parentTransform = point.transform;
                pointType = point.Type;
            }

            // Link bones 
            instance.SetParent(parentTransform, pointType);
            return instance;
        }
    }
}
