/*
 * A base resource entry with a numeric id and a resource path, which Path returns unless a
 * subclass overrides it.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public abstract class Resource : IResource
    {
        public int id;
        public int ID{get{return id;}}
        public virtual string Path => resource;
        public string resource = "";
    }
}
