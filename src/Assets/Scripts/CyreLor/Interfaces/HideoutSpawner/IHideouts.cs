/*
 * Groups hideout spawners and instantiates a hideout for one of them.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IHideouts : IStatic 
    {
        void AddSpawnerToGroup(IHideoutSpawner spawner);
        GameObject Instantiate(IHideoutSpawner spawner);
    }
}
