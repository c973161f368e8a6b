using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The skin of a toon unit: the chosen one for this player's unit, a random one for the others
    /// </summary>
    public class CustomizationToon : MonoBehaviour
    {
        public void SetValues(List<Texture2D> skins, bool isMine)
        {
            if (skins == null || skins.Count == 0)
                return;

            int index = isMine ? Mathf.Clamp(SaveKey.Skin.Get(0), 0, skins.Count - 1) : Random.Range(0, skins.Count);
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
                renderer.material.mainTexture = skins[index];
        }
    }
}
