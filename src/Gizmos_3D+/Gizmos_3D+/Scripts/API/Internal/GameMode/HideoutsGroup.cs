/*
 * Collects hideout spawners under a numbered group and limits how many spawns the group grants
 * through a Clamper. It also draws the registered spawners as a closed outline for debugging.
 * Spawners arrive one at a time through AddSpawner, and Draw renders nothing until at least one
 * has been added.
 */
using System.Collections.Generic;
using UnityEngine;
using CyreLor.SCENE;
using CyreLor.BOTS;

namespace CyreLor
{
    [System.Serializable]
    public class HideoutsGroup
    {
        [SerializeField] private int group;
        public string name = "Team";
        
        private List<IHideoutSpawner> spawners;
        [SerializeField] private Clamper setting = new Clamper(1, 0, 3);
        
        /// <summary>
        /// Reading this property has a side effect: each true result increments the clamper's
        /// current count, so it should be read once per actual spawn. Once the clamper has Peaked,
        /// it returns false and changes nothing.
        /// </summary>
        public bool CanSpawn
        {
            get
            {
                if (!setting.Peaked)
                {
                    setting.current++;
                    return true;
                }
                return false;
            }
        }
        
        public void AddSpawner(IHideoutSpawner spawner)
        {
            if (spawners == null)
            {
                spawners = new List<IHideoutSpawner>();
            }
            
            spawners.Add(spawner);
        }
        
        public void Draw()
        {
            if (spawners == null || spawners.Count == 0)
            {
                return;
            }

            List<IHideoutSpawner> tempSpawners = new List<IHideoutSpawner>(spawners);
            
            if (tempSpawners.Count == 0)
            {
                var finded = Object.FindObjectsOfType<HideoutSpawner>();
                foreach (var find in finded)
                {
                    if (find.Group == group)
                    {
                        tempSpawners.Add(find);
                    }
                }
            }

            if (tempSpawners.Count == 0)
            {
                return;
            }
            
            // Connects each spawner to the previous one, and the line after the loop closes the
            // shape. With spawners A, B and C this draws B–A, C–B and A–C, each in the first-named
            // spawner's color. Debug.DrawLine lines last one frame by default, so Draw must be
            // called every frame to stay visible.
            for (int i = 1; i < tempSpawners.Count; i++)
            {
                Debug.DrawLine(tempSpawners[i].Position, tempSpawners[i - 1].Position, tempSpawners[i].GizmosColor);
            }

            Debug.DrawLine(tempSpawners[0].Position, tempSpawners[tempSpawners.Count - 1].Position, tempSpawners[0].GizmosColor);
        }
    }
}
