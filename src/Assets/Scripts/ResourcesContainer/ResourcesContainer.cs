/*
 * Base for components that spawn prefabs by integer id from a list the subclass supplies through
 * GetResources. Each id maps to a resource path that is prefixed with path. With syncronize on,
 * only the Photon master client spawns, as a networked scene object; otherwise the prefab is
 * loaded from a Resources folder, cached per id, instantiated and parented under container.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace CyreLor
{
    public abstract class ResourcesContainer: MonoBehaviour, IResourcesContainer
    {
        [SerializeField]    protected Transform     container = null;
        
        protected abstract IResource[] GetResources();
        
        /// <summary>
        /// Prefix joined to each IResource.Path, for example "FX/" plus "Smoke" gives "FX/Smoke".
        /// </summary>
        [SerializeField]                                    protected string                        path            = "FX/";
        [SerializeField]                                    private bool                            syncronize      = false;
                                                            /// <summary>
                                                            /// Per-id cache of Resources.Load results, null
                                                            /// results included.
                                                            /// </summary>
                                                            private Dictionary<int, UnityEngine.Object>  loadedResources = new Dictionary<int, UnityEngine.Object>();
        
                                                            private Dictionary<int, IResource>      dictionary      = null;
                                                            /// <summary>
                                                            /// Built once on first use; a duplicate ID makes
                                                            /// Dictionary.Add throw ArgumentException, and later
                                                            /// changes to GetResources are not picked up.
                                                            /// </summary>
                                                            private Dictionary<int, IResource>      Dictionary
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary                              = new Dictionary<int, IResource>();
                    
                    for (int i = 0; i < Resources.Length; i++)
                    {
                        dictionary.Add(Resources[i].ID, Resources[i]);
                    }
                }
                
                return dictionary;
            }
        }
        /// <summary>
        /// Calls GetResources on every access, so building the dictionary calls it several times
        /// per entry.
        /// </summary>
        public virtual IResource[] Resources
        {
            get 
            {
                return GetResources();
            }
        }
        
        /// <summary>
        /// Without an assigned container, spawned objects go under this object's own transform.
        /// </summary>
        private void Start()
        {
            if (container == null)
            {
                container                               = transform;
            }
        }
        
        /// <summary>
        /// Returns null on non-master clients and for unknown ids in synchronized mode; the last
        /// argument is the Photon group, fixed at 0.
        /// </summary>
        protected GameObject Instantiate(int id, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), object[] instantiationData = null)
        {
            if (syncronize)
            {
                if (!PhotonNetwork.isMasterClient)
                {
                    return null;
                }

                IResource item                      = null;
                
                if (Dictionary.TryGetValue(id, out item) == false)
                {
                    return null;
                }
                
                ColoredDebug.Log($"{name} InstantiateSceneObject: [{path}{item.Path}]", this, "yellow");

                return PhotonNetwork.InstantiateSceneObject($"{path}{item.Path}", position, rotation, 0, instantiationData); 
            }
            
            return InstantiateResource(id, position, rotation);
        }
        
        /// <summary>
        /// Returns null for an unknown id or a path that fails to load.
        /// </summary>
        protected GameObject InstantiateResource(int id, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
        {
            IResource                       itemPath    = null;

            if (Dictionary.TryGetValue(id, out itemPath) == false)
            {
                return null;
            }
            
            UnityEngine.Object             resource    = null;

            // if its required once it will be here
            if (loadedResources.TryGetValue(id, out resource) == false)
            {                
                resource = UnityEngine.Resources.Load($"{path}{itemPath.Path}");

                loadedResources.Add(id, resource);
            }

            if (resource == null)
            {
                Debug.LogErrorFormat("Loading error: '{0}'", $"{path}{itemPath.Path}");
                return null;
            }

            // Cast to GameObject, so the loaded asset must be a prefab; SetParent keeps its world
            // position and rotation.
            GameObject                      result      = (GameObject)UnityEngine.Object.Instantiate(resource, position, rotation);
                                            result.transform.SetParent(container);

            return result;
        }
    }
}
