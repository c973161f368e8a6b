/*
 * Explodes any number of given game objects.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IExploder : IStatic
    {
        void ExplodeObjects(params GameObject[] gameObjects);
    }
}
