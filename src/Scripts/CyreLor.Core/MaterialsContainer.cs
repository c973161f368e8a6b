using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CyreLor
{
    public class MaterialsContainer : MonoBehaviour
    {
        [SerializeField] private List<Renderer> renderers;
        [SerializeField] private List<Material> materials;

        [SerializeField] private string ignoreTag = "IgnoreMaterials";

        private Dictionary<Renderer, Material> materialsDict;

        public List<Material> Materials
        {
            get
            {
                if (materials == null)
                {
                    InitRenderers();
                    materials = new List<Material>();
                    for (int i = 0; i < renderers.Count; i++)
                    {
                        materials.AddRange(renderers[i].materials);
                    }
                }
                return materials;
            }
        }

        public Dictionary<Renderer, Material> MaterialsDict
        {
            get
            {
                if (materialsDict == null)
                {
                    InitRenderers();
                    materialsDict = new Dictionary<Renderer, Material>(renderers.Count);
                    for (int i = 0; i < renderers.Count; i++)
                    {
                        materialsDict[renderers[i]] = renderers[i].material;
                    }
                }
                return materialsDict;
            }
        }

        public List<Renderer> Renderers
        {
            get
            {
                InitRenderers();
                return renderers;
            }
        }

        public void InitRenderers()
        {
            if (renderers != null && renderers.Count > 0)
                return;

            renderers = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
            renderers.RemoveAll(x => x.name.Contains("hadow") || x.CompareTag(ignoreTag) || x.GetComponent<ParticleSystem>() != null);
        }
    }
}
