/*
 * Extends the base profile with a cubes collection. It loads and saves the collection under the
 * "cubes" key and returns it from GetDatas for ReferenceType.Cubes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace CyreLor
{
    public class ProfileCraft : ProfileBase
    {
        private DataCubes cubes = new DataCubes();

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            // The change handler is attached after Load, so changes raised while loading don't
            // reach OnChanged; ProfileLoaded is sent once the cubes are ready.
            cubes.Load("cubes", data);
            cubes.OnChangedCollection += OnChanged;

            Event(Message.ProfileLoaded);
        }

        public override T GetDatas<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Cubes:
                    // The as cast returns null when T doesn't match the collection's type.
                    return cubes as T;

                default:
                    return base.GetDatas<T>(type);
            }
        }

        public override Dictionary<string, object> Serialize()
        {
            var dictionary = base.Serialize();
            dictionary["cubes"] = cubes.Serialize();
            return dictionary;
        }
    }
}
