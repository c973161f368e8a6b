/*
 * Applies a unit's appearance to its SkinnedMeshRenderer. SetData stores the unit data and
 * material, then Apply sets that material on every submesh slot and swaps in the mesh from the
 * data's reference. SetMaterial does the same material step without touching the mesh or the
 * stored material.
 */
using UnityEngine;

namespace CyreLor
{
    public class CustomizerCrowd : MonoBehaviour
    {
        private DataUnitCrowd dataUnit;

        public Material Material
        {
            get
            {
                return material; 
            }
        }

        [SerializeField]
        private SkinnedMeshRenderer renderer;

        private Material material;

        private Color color;

        /// <summary>
        /// The stored material is exposed through Material, and Recruiter reads it to paint
        /// recruits the same way.
        /// </summary>
        public void SetData(DataUnitCrowd dataUnit, Material material)
        {
            this.dataUnit = dataUnit;
            this.material = material;

            Apply();

        }

        public void SetMaterial(Material material)
        {
            // Setting renderer.material only covers the first slot. With several slots, an array
            // repeating the material is assigned instead; for example, 3 shared materials become 3
            // copies of the one material.
            renderer.material = material;

            if(renderer.sharedMaterials.Length > 1)
            {
                var materials = new Material[renderer.sharedMaterials.Length];

                for(int i = 0; i < renderer.sharedMaterials.Length; i ++)
                {
                    materials[i] = material;
                }

                renderer.materials = materials;
            }
        }

        void Apply()
        {
            renderer.material = material;

            if (renderer.sharedMaterials.Length > 1)
            {
                var materials = new Material[renderer.sharedMaterials.Length];

                for (int i = 0; i < renderer.sharedMaterials.Length; i++)
                {
                    materials[i] = material;
                }

                renderer.materials = materials;
            }

            // Apply is only reached through SetData, which has just stored dataUnit, so the mesh
            // always comes from the latest data passed in.
            renderer.sharedMesh = dataUnit.Reference.Mesh;
        }
    }
}
