/*
 * Maps each StaticType to one IStatic instance. Setting null removes the entry, and Get returns
 * null for a type that has none.
 */
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The singletons of the framework, one for each StaticType
    /// </summary>
    public static class StaticContainer
    {
        private static readonly Dictionary<StaticType, IStatic> instances = new Dictionary<StaticType, IStatic>();

        public static void Set(StaticType type, IStatic instance)
        {
            if (instance == null)
            {
                instances.Remove(type);
                return;
            }

            // Assigning through the indexer overwrites any earlier instance rather than throwing.
            instances[type] = instance;
        }

        public static IStatic Get(StaticType type)
        {
            IStatic instance;
            instances.TryGetValue(type, out instance);
            return instance;
        }
    }
}
