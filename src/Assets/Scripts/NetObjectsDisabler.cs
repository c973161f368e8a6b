/*
 * On Awake, splits a networked object into local and remote variants from its PhotonView
 * ownership. It toggles two object lists, moves the object to a LocalPlayer or RemotePlayer layer,
 * and renames it for easier reading in the hierarchy.
 */
using UnityEngine;

namespace CyreLor
{
    public class NetObjectsDisabler : MonoBehaviour
    {
        #region FIELDS

        [SerializeField]
        private GameObject[] mineObjects;

        [SerializeField]
        private GameObject[] otherObjects;

        [SerializeField]
        private LayerMask mineLayer;

        [SerializeField]
        private LayerMask otherLayer;

        [SerializeField]
        private PhotonView photonView;
        #endregion FIELDS

        #region METHODS

        #region UNITY_EVENTS

        private void Awake()
        {
            // Without a PhotonView assigned, nothing is toggled, relayered or renamed.
            if (photonView == null)
            {
                return;
            }

            // Objects meant only for the local owner are active only when this view is ours;
            // otherObjects get the opposite state.
            foreach (var mineObject in mineObjects)
            {
                mineObject.SetActive(photonView.isMine);
            }

            foreach (var otherObject in otherObjects)
            {
                otherObject.SetActive(!photonView.isMine);
            }

            if (photonView.isMine)
            {
                gameObject.SetLayer(LayerMask.NameToLayer("LocalPlayer"));
            }
            else
            {
                gameObject.SetLayer(LayerMask.NameToLayer("RemotePlayer"));
            }
            // The name is the owner id plus a tag. A local view with owner id 3 becomes "3[MINE]",
            // a remote one owned by the master client becomes "3[MASTER]", and any other becomes
            // "3".
            gameObject.name = photonView.ownerId + (photonView.isMine ? "[MINE]" : photonView.owner.IsMasterClient ? "[MASTER]" : "");
        }
        #endregion UNITY_EVENTS

        #endregion METHODS
    }
}
