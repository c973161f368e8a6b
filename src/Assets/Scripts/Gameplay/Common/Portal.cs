/*
 * Trigger that, when a unit controlled by the local client enters, loads the configured scene from
 * asset bundles and deactivates itself; an empty scene name falls back to the game object's name
 * at Start.
 */
using UnityEngine;

namespace CyreLor
{
    public class Portal : MonoBehaviour
    {
        [SerializeField]
        private string sceneName = "";


        void Start()
        {
            if (sceneName.IsNullOrEmpty())
            {
                sceneName = name;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            IUnitController unitController = other.GetComponentInParent<IUnitController>();

            if (unitController == null)
            {
                return;
            }

            Debug.LogFormat(this, "Portal '{0}': OnTriggerEnter: '{1}'", name, other.name);


            // Other clients' units are logged but never load a scene.
            if (unitController.IsMine == false)
            {
                return;
            }

            ExtensionsBase.Instance<IAssetBundlesLoader>(StaticType.AssetBundlesLoader).LoadScene(AssetBundleType.Scenes, sceneName);
            gameObject.SetActive(false);
        }
    }
}
