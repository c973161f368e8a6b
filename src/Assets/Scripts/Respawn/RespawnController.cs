/*
 * Keeps spawn points grouped by team number and hands them out on request. Spawn components add
 * and remove themselves through Register and UnRegister. Init builds a grid of new Spawn objects
 * with team -1 across the rectangle between two corner transforms, keeping only flat, free cells.
 * GetNear and GetPoint search the registered lists of one team.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


namespace CyreLor
{
    public class RespawnController : StaticBehaviour, IRespawnController
    {
        /// <summary>
        /// Grid spacing in world units between generated spawn points on both X and Z.
        /// </summary>
        [SerializeField] private float                              step        = 10f;
        [SerializeField] private Transform                          startCorner = null;
        [SerializeField] private Transform                          endCorner   = null;
        [SerializeField] private Transform                          spawnsRoot  = null;
        
        /// <summary>
        /// Team number to its registered spawns; Register does not check for duplicates, so one
        /// Spawn registered twice appears twice.
        /// </summary>
        private Dictionary<int, List<Spawn>>                        dictionary  = new Dictionary<int, List<Spawn>>();

        public override StaticType StaticType => CyreLor.StaticType.RespawnController;
        public void Register(Spawn spawn)
        {
            List<Spawn>   spawns = null;
            
            if (dictionary.TryGetValue(spawn.Team, out spawns) == false)
            {
                spawns                          = new List<Spawn>();
                dictionary[spawn.Team]          = spawns;
            }
            
            spawns.Add(spawn);
        }
        /// <summary>
        /// A team that was never registered is ignored silently.
        /// </summary>
        public void UnRegister(Spawn spawn)
        {
            List<Spawn>   spawns = null;
            
            if (dictionary.TryGetValue(spawn.Team, out spawns) == false)
            {
                return;
            }
            
            spawns.Remove(spawn);
        }

        /// <summary>
        /// Corners and root fall back to fixed child paths, and a new root object is made when none
        /// is found.
        /// </summary>
        public void Init()
        {
            if (startCorner == null)
            {
                startCorner                         = transform.Find("Root/StartCorner");
            }

            if (endCorner == null)
            {
                endCorner                           = transform.Find("Root/EndCorner");
            }
            
            if (spawnsRoot == null)
            {
                spawnsRoot                          = (transform.Find("Root/Spawns") ?? new GameObject("Spawns").transform);
            }

            spawnsRoot.SetParent(transform);

            // GetComponentsInChildren includes the root itself, so it is skipped and only older
            // generated points are destroyed.
            foreach(Transform child in spawnsRoot.GetComponentsInChildren<Transform>())
            {
                if (child != spawnsRoot)
                {
                    DestroyImmediate(child.gameObject);
                }
            }

            // Despite its name this is the corner-to-corner offset; with an X offset of -35 and
            // step 10 there are 3 steps, so columns sit at 0, -10, -20 and -30 from startCorner.
            Vector3                                 startPosition       = endCorner.position - startCorner.position; 
            
            int                                     stepCountHorizontal = (int)Mathf.Abs(startPosition.x / step);
            int                                     stepCountVertical   = (int)Mathf.Abs(startPosition.z / step);

            for (int i = 0; i <= stepCountHorizontal; i++)
            {
                for (int j = 0; j <= stepCountVertical; j++)
                {                    
                    Vector3                         currentPosition     = startCorner.position + new Vector3(i * step * Mathf.Sign(startPosition.x), 0, j * step * Mathf.Sign(startPosition.z));
                    
                    RaycastHit                      hit                 = new RaycastHit();
                    
                    // The ray starts 10 units above the cell and reaches 20 units down, so ground
                    // must lie within 10 units of the corner height; a hit more than 1 unit above
                    // or below startCorner rejects the cell.
                    if (Physics.Raycast(currentPosition + Vector3.up * 10, Vector3.down, out hit, 20))
                    {
                        if (Mathf.Abs(hit.point.y - startCorner.position.y) > 1)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }

                    // Any collider on any layer within 2 units of a point 2.2 units above the cell
                    // rejects it.
                    if (Physics.OverlapSphere(currentPosition + Vector3.up * 2.2f, 2, ~0).Length != 0)
                    {
                        continue;
                    }

                    GameObject spawn                = new GameObject($"Spawn_{i}_{j}");
                    Spawn spawnItem                 = spawn.GetOrAdd<Spawn>();

                    // Generated points get team -1 and sit 0.1 units above the ground hit.
                    spawnItem.Team                  = -1;
                    spawn.transform.position        = hit.point + Vector3.up * 0.1f;
                    spawn.transform.SetParent(spawnsRoot);
                }
            }
        }

        /// <summary>
        /// Returns up to count spawns within radius in list order, not sorted by distance, and null
        /// for an unknown team. The count check follows the add, so with count 0 at most one spawn
        /// is returned.
        /// </summary>
        public List<Transform> GetNear(int team, Vector3 position, float radius, int count)
        {
            List<Transform>   result              = new List<Transform>(4) { };

            List<Spawn>       spawns              = null;

            if (dictionary.TryGetValue(team, out spawns) == false)
            {
                Debug.LogErrorFormat("Dictionary is not contain {0}", team);
                return null;
            }
                

            foreach(Spawn spawn in spawns)
            {
                if (Vector3.Distance(position, spawn.position) < radius)
                {
                    result.Add(spawn.transform);
                }

                if (result.Count >= count)
                {
                    break;
                }
            }

            return result;
        }
        /// <summary>
        /// Makes up to 100 random picks for a spawn with no Player, Neutral or Unit collider within
        /// checkDistance; if all fail, it returns one more random pick without the check.
        /// </summary>
        public Transform GetPoint(int team, float checkDistance = 2)
        {
            List<Spawn>       spawns              = null;

            if (dictionary.TryGetValue(team, out spawns) == false)
            {
                Debug.LogErrorFormat("Dictionary is not contain {0}", team);
                return null;
            }

            for (int i = 100; i > 0; i--)
            {
                Transform result                        = spawns.RandomElement().transform;
                
                if (Physics.OverlapSphere(result.position, checkDistance, LayerMask.GetMask("Player", "Neutral", "Unit")).Length == 0)
                {
                    return result;
                }
            }
            
            return spawns.RandomElement().transform;
        }

        /// <summary>
        /// Draws the rectangle outline between the corners in the Scene view along with a sphere on
        /// each corner.
        /// </summary>
        private void OnDrawGizmos()
        {
            Debug.DrawLine (startCorner.position, startCorner.position + Vector3.right * (endCorner.position.x - startCorner.position.x), Color.cyan);
            Debug.DrawLine (startCorner.position, startCorner.position + Vector3.forward * (endCorner.position.z - startCorner.position.z), Color.cyan);
            Debug.DrawLine (endCorner.position, startCorner.position + Vector3.forward * (endCorner.position.z - startCorner.position.z), Color.cyan);
            Debug.DrawLine (endCorner.position, startCorner.position + Vector3.right * (endCorner.position.x - startCorner.position.x), Color.cyan);

            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(startCorner.position, 1);
            Gizmos.DrawSphere(endCorner.position, 1);
        }
    }
}
