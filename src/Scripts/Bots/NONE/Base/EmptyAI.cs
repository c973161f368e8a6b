/*
 * Stands in as an IAI that does nothing: every lifecycle, event and subscriber method has an empty
 * body, and the properties only hold what is assigned to them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.BOTS
{
    public class EmptyAI : IAI
    {
        private List<Vector3> path;
        public List<Vector3> Path
        {
            set { this.path = value; }
            get { return path; }
        }
        public bool Main { set; get; }
        public bool Enabled { set; get; }
        public int Team { set; get; }
        public string Description { set; get; }
        public List<ISubscriber> Subscribers { set; get; }

        /// <summary>
        /// Subscribers is not touched here, so it stays null unless it is assigned through its
        /// setter.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
        }

        public void Awake()
        {
        }

        public void Event(Message type, params object[] parameters)
        {
        }

        public void OnDestroy()
        {
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
        }

        public void Start()
        {
        }

        public void Update()
        {
        }

        public void OnDrawGizmosSelected()
        {
        }
    }
}
