/*
 * Maps Unity colliders to their ColliderInfo so code can look one up by collider. Register
 * overwrites any entry for the same collider and UnRegister drops it. GetInfo returns null for a
 * collider that was never registered.
 */
using UnityEngine;
using System.Collections.Generic;
namespace CyreLor
{
    public class ColliderInfoContainer : StaticBehaviour, IColliderInfoContainer
    {
        Dictionary<Collider, ColliderInfo> dictionary = new Dictionary<Collider, ColliderInfo>();
        public override StaticType StaticType
        {
            get
            {
                return StaticType.CollidersContainer;
            }
        }
        public void Register(ColliderInfo info)
        {
            dictionary[info.Collider] = info ;
        }
        public void UnRegister(ColliderInfo info)
        {
            dictionary.Remove(info.Collider);
        }
        public ColliderInfo GetInfo(Collider collider)
        {
            ColliderInfo info = null;
            dictionary.TryGetValue(collider, out info);
            return info;
        }
    }
}
