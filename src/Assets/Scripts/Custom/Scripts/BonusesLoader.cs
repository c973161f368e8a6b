/*
 * Prepares spawned bonus models for pickup. It adds ObjectRotation, a 0.5-radius trigger sphere
 * that reports overlaps without blocking movement, a SettingsContainer unless one exists, then
 * PickUpBonus.
 */
using UnityEngine;

namespace CyreLor
{
    public class BonusesLoader : GameObjectsLoader
    {
        public override void PrepareModelToSpawn(GameObject model)
        {
            base.PrepareModelToSpawn(model);

            Debug.LogFormat(model, "Prepare Bonus to pick up! {0}", model.name);

            model.AddComponent<ObjectRotation>().SetAxis(Vector3.up * 5);

            var collider = model.AddComponent<SphereCollider>();
            collider.radius = .5f;
            collider.isTrigger = true;

            model.GetOrAdd<SettingsContainer>();

            model.AddComponent<PickUpBonus>();
        }
    }
}
