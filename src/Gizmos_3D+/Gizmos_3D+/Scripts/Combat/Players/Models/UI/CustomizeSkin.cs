/*
 * Gives a skinned mesh renderer a random mesh variant and a matching material, loading both from
 * Resources.
 */
using CyreLor.UI;
using UnityEngine;

namespace CyreLor.VEHICLE
{
   [System.Serializable]
   public class CustomizeSkin
   {
      [SerializeField] private SkinnedMeshRenderer skin;
      [SerializeField] private int meshVariants;
      [SerializeField] private string resourceMesh = "head";
      [SerializeField] private string resourceMaterial = "head";

      public void Apply(int material, string meshesPath, string materialsPath)
      {
         int mesh = Random.Range(0, meshVariants) + 1;
         
         // Mesh numbers run from 1 to meshVariants and are padded to two digits, so 3 gives
         // "head_03". The material name is not padded, so material 2 gives "head3_2".
         skin.sharedMesh = (Mesh)Resources.Load(meshesPath + resourceMesh + "_" + (mesh < 10 ? "0" : "") + mesh);
         skin.sharedMaterial = (Material)Resources.Load(materialsPath + resourceMaterial + mesh + "_" + material);
      }
   }
}
