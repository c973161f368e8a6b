/*
 * Keeps a grid of cube blocks on a horizontal layer that can be shifted up and down. A hit on a
 * tagged cube hides it in a pool, and a hit anywhere else snaps the point to a grid cell and
 * toggles a block there. Blocks are reused from the pool, keyed by prefab path, before new ones
 * are instantiated. The cube list that names the current prefab arrives with the profile-loaded
 * message, and the controller listens on the UI channel from Start until it is destroyed.
 */
using CyreLor.UI;
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.CRAFT
{
    public class FieldController : StaticBehaviour, IFieldController
    {
        [SerializeField] private Vector3 startPosition = new Vector3(0.5f, 0f, 0.5f);
        [SerializeField] private float size = 1f;

        /// <summary>
        /// Active blocks, matched by position rather than by grid index.
        /// </summary>
        private List<GameObject> field;
        /// <summary>
        /// Hidden blocks grouped by object name, which GetBlock sets to the prefab path.
        /// </summary>
        private Dictionary<string, List<GameObject>> pull;
        /// <summary>
        /// Null until ProfileLoaded, and CreateBlock reads the current prefab from it.
        /// </summary>
        private DataCubes dataCubes;

        private List<GameObject> Field
        {
            get
            {
                if (field == null)
                {
                    field = new List<GameObject>();
                }
                return field;
            }
        }

        private Dictionary<string, List<GameObject>> Pull
        {
            get
            {
                if (pull == null)
                {
                    pull = new Dictionary<string, List<GameObject>>();
                }
                return pull;
            }
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.Hit:
                    {
                        GameObject cube = parameters.Get<GameObject>(0);
                        if (cube != null && cube.tag == "Cube")
                        {
                            // A tagged cube was hit directly, so it is removed from the field.
                            PutIntoPull(cube);
                        }
                        else
                        {
                            // Anything else is read as a position where a block should be toggled.
                            CreateBlock(parameters.Get<Vector3>(0));
                        }
                    }
                    break;

                case Message.ProfileLoaded:
                    {
                        dataCubes = ExtensionsBase.GetDatas<DataCubes>(ReferenceType.Cubes);
                    }
                    break;

                case Message.Movement:
                    {
                        // Shifts the working layer by whole units, which also moves the band that
                        // CreateBlock and PutIntoPull accept.
                        transform.position += Vector3.up * parameters.Get<int>(0);
                    }
                    break;
            }
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        private Vector3 GetPosition(Vector3 position)
        {
            // Truncates toward zero to a multiple of size. Negative x and z then step one unit
            // lower, so with size 1, x = 2.7 gives 2 and x = -0.3 gives -1. y gets no such step.
            float x = (size * (int)(position.x / size));
            if (position.x < 0)
            {
                x -= 1;
            }

            float y = (size * (int)(position.y / size));

            float z = (size * (int)(position.z / size));
            if (position.z < 0)
            {
                z -= 1;
            }

            position.Set(x, y, z);
            return position;
        }

        private void PutIntoPull(GameObject cubeInstance)
        {
            // Blocks more than one unit above or below this layer are left alone.
            if (Mathf.Abs(cubeInstance.transform.position.y - transform.position.y) >= 1)
            {
                return;
            }

            string key = cubeInstance.name;

            List<GameObject> subPull = null;
            if (!Pull.TryGetValue(key, out subPull))
            {
                subPull = new List<GameObject>();
                Pull[key] = subPull;
            }

            // The name must match the prefab path for GetBlock to find the block again later.
            Pull[key].Add(cubeInstance);
            cubeInstance.SetActive(false);

            // Leaving the list stops TryGetValue from matching the hidden block.
            Field.Remove(cubeInstance);
        }

        private GameObject GetBlock(string path)
        {
            List<GameObject> subPull = null;

            GameObject result = null;
            // Reuses the oldest pooled block for this path and instantiates a fresh one only when
            // the pool is empty or missing.
            if (Pull.TryGetValue(path, out subPull) && subPull.Count > 0)
            {
                result = subPull[0];
                subPull.RemoveAt(0);
            }
            else
            {
                result = Instantiate(StaticType.ResourcesLoader.Instance<IResourcesLoader>().Load<GameObject>(path));
                // The name becomes the pool key once the block is returned.
                result.name = path;
            }

            return result;
        }

        private bool TryGetValue(Vector3 key, out GameObject result)
        {
            result = null;
            // A linear scan where any block within 0.1 of the cell counts as occupying it.
            foreach (var item in Field)
            {
                if (Vector3.Distance(item.transform.position, key) < 0.1f)
                {
                    result = item;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Toggles the cell under a point: an occupied cell is emptied into the pool, and an empty
        /// one gets a block of the current cube type.
        /// </summary>
        public void CreateBlock(Vector3 position)
        {
            if (Mathf.Abs(position.y - transform.position.y) >= 1)
            {
                return;
            }

            Vector3 key = GetPosition(position);
            GameObject block = null;
            if (TryGetValue(key, out block))
            {
                PutIntoPull(block);
            }
            else
            {
                block = GetBlock(dataCubes.Current.Prefab);
                block.SetActive(true);
                block.transform.position = key;
                Field.Add(block);
            }
        }
    }
}
