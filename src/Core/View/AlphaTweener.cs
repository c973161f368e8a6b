/*
 * Fades a set of renderers in response to Zoom messages. A true first parameter sets each
 * renderer's material alpha to the configured value; false restores full opacity.
 */
using UnityEngine;

namespace CyreLor
{
    public class AlphaTweener : MonoBehaviour, IAlphaTweener
    {
        /// <summary>
        /// Alpha used while the first Zoom parameter is true; 1 is used otherwise.
        /// </summary>
        [SerializeField] private float alpha = 0.1f;
        [SerializeField] private Renderer[] renderers;

        #region ISubscriber

        public string Description
        {
            get { return "[AlphaTweener] " + name; }
            // Setting the description renames the GameObject, and reading it adds the
            // "[AlphaTweener] " prefix.
            set { name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Zoom:
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        if (renderers[i] == null)
                        {
                            continue;
                        }
                        // Reading Renderer.material gives this renderer its own material instance,
                        // so the change does not reach other objects sharing the asset.
                        Color color = renderers[i].material.color;
                        color.a = parameters.Get<bool>(0) ? alpha : 1.0f;
                        renderers[i].material.color = color;
                    }
                    break;
            }
        }

        #endregion

        void Start()
        {

        }
    }
}
