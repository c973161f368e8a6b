/*
 * Keeps a weapon loader alive across scenes, registered in the static container, and turns weapon
 * instances into physical pick-ups. PrepareModelToSpawn adds a trigger sphere, pick-up and
 * inventory components, a convex mesh collider on the first child mesh, a random spin and
 * interactive behaviour. The inventory id comes from the weapon storage settings, keyed by the
 * model's name. GetWeaponByName searches the prefab container linearly and returns null when no
 * prefab matches.
 */
using CyreLor.INTERACTIVES;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class WeaponsLoader : GameObjectsLoader, IWeaponsLoader
    {
        [SerializeField]
        private PhysicMaterial physicMaterial;

        private List<ISubscriber> subscribers;
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Null and duplicate subscribers are ignored.
            if (subscriber == null) return;
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }
        public void Event(Message message, params object[] parameters)
        {
            // Count is re-read on each step, so subscribers are notified in list order by index.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public override string Description { get => "[WeaponsLoader] " + name; set => name = value; }
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
        }

        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.WeaponsLoader;
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        private void Awake()
        {
            // Keeps the loader across scene loads so weapons can still be looked up after a level
            // changes.
            DontDestroyOnLoad(this);
            SaveInstance();
        }
        private void OnDestroy()
        {
            DeleteInstance();
        }

        public override void PrepareModelToSpawn(GameObject model)
        {
            Debug.LogFormat(model, "[{0}] - prepare weapon to pick up!", model.name.FormatString("color:green"));

            // InitPickUpCollider
            SphereCollider sphereCollider = model.GetOrAdd<SphereCollider>();
            // A trigger sphere of radius 1.5 units around the model's origin. GetOrAdd reuses an
            // existing sphere collider, so any such collider's settings are overwritten.
            sphereCollider.radius = 1.5f;
            sphereCollider.isTrigger = true;

            // InitPickUpScripts
            PickUpWeapon pickUp = model.GetOrAdd<PickUpWeapon>();

            // InitInventoryItem
            InventoryItem item = model.GetOrAdd<InventoryItem>();
            // Every prepared weapon gets the same weight and item type.
            item.Weight = 10;
            item.ItemType = ItemShopType.ItemPrimary;
            item.Id = StaticType.WeaponStorage.Instance<IWeaponStorage>().GetSettings(model.name).Id;

            // insideUnitSphere has length up to 1, so the random torque is at most 500 in size.
            model.GetOrAdd<Rigidbody>().AddTorque(Random.insideUnitSphere * 500);

            // InitMeshCollider
            MeshFilter meshFilter = model.GetComponentInChildren<MeshFilter>();
            if (meshFilter != null)
            {
                MeshCollider meshColider = meshFilter.gameObject.GetOrAdd<MeshCollider>();
                // MeshFilter.mesh returns an instance of the mesh. Convex lets the mesh collider
                // work with the non-kinematic rigidbody added above.
                meshColider.sharedMesh = meshFilter.mesh;
                meshColider.convex = true;
                meshColider.material = physicMaterial;
            }

            // A new InteractiveBehavior is added on each call, while the weapon reactor is reused
            // if present.
            InteractiveBehavior ib = model.AddComponent<InteractiveBehavior>();
            InteractiveReactorWeapon irw = model.GetOrAdd<InteractiveReactorWeapon>();
            irw.OneTime = true;
        }

        public GameObject GetWeaponByName(string name)
        {
            // The first prefab whose name matches exactly, including case, is returned.
            for (int i = 0; i < Container.Count; i++)
            {
                if (Container[i].name == name)
                {
                    return Container[i];
                }
            }
            return null;
        }
    }
}
