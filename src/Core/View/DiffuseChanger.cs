/*
 * Swaps the main texture of a set of renderers on SetTeam messages, using the first parameter as
 * an index into the textures array.
 */
using UnityEngine;

namespace CyreLor
{
    public class DiffuseChanger : MonoBehaviour, ICustomizer
    {
        [SerializeField] private Texture[] textures;
        [SerializeField] private Renderer[] renderers;

        #region ISubscriber

        public string Description
        {
            get { return "[DiffuseChanger] " + name; }
            set { name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.SetTeam:
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        if (renderers[i] == null)
                        {
                            continue;
                        }
                        // The index must be from 0 to textures.Length - 1; team 1 with two
                        // textures picks textures[1]. Every non-null renderer gets the same
                        // texture.
                        renderers[i].material.mainTexture = textures[parameters.Get<int>(0)];
                    }
                    break;
            }
        }

        #endregion
    }
}
