/*
 * Exposes the owning network player's id, team and local ownership to the hit-point system, read
 * from the INetPlayer component on the same object. The message handler does nothing here;
 * subclasses can override it.
 */
using UnityEngine;

namespace CyreLor
{
    public class HitPointsSystemHandler : MonoBehaviour, IHitPointsSystemHandler
    {
        #region FIELDS

        private INetPlayer netPlayer;

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Looks up the component on first use and caches it. Every public property reads through
        /// this getter.
        /// </summary>
        private INetPlayer NetPlayer { get => netPlayer == null ? netPlayer = GetComponent<INetPlayer>() : netPlayer; }
        public int OwnerID { get => NetPlayer.PlayerID; }
        public int Team { get => NetPlayer.TeamID; }
        public bool IsMine { get => NetPlayer.IsMine; }
        #endregion PROPERTIES
        #region INTERFACES

        #region ISystemHandler
        /// <summary>
        /// Setting the description renames the GameObject.
        /// </summary>
        public string Description { get => "[HitPointsSystemHandler] " + name; set => name = value; }

        #region ISubscriber

        public virtual void Reaction(Message message, params object[] parameters) { }

        #endregion ISubscriber

        #endregion ISystemHandler

        #endregion INTERFACES
    }
}
