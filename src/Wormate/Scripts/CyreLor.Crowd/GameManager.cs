/*
 * Abstract base, registered as the GameManager, that tracks unit controllers and the current one.
 * SetCurrent records a controller and broadcasts Message.Choose. GetAngleTech finds the nearest
 * enemy inside a distance and a forward cone and drops destroyed controllers along the way.
 * Subclasses supply the team-specific data and the battle setup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public abstract class GameManager : StaticBehaviour, IGameManager
    {
        /// <summary>
        /// Degrees on either side of the unit's forward, so the full cone is twice this value.
        /// </summary>
        [SerializeField] private float techAngle = 30f;
        /// <summary>
        /// Horizontal distance limit, because height is ignored in GetAngleTech.
        /// </summary>
        [SerializeField] private float techDistance = 30f;

        private IUnitController current;
        private List<IUnitController> controllers = new List<IUnitController>();

        private IUI ui;
        private IResourcesLoader resourcesLoader;

        public override StaticType StaticType => CyreLor.StaticType.GameManager;

        protected IUI UI
        {
            get
            {
                if (ui == null)
                    ui = StaticType.UI.Instance<IUI>();

                return ui;
            }
        }

        protected IResourcesLoader ResourcesLoader
        {
            get
            {
                if (resourcesLoader == null)
                    resourcesLoader = StaticType.ResourcesLoader.Instance<IResourcesLoader>();

                return resourcesLoader;
            }
        }

        #region IGameManager
        public IUnitController Current
        {
            get
            {
                // Unity's overloaded equality treats a destroyed unit as null, so the stale
                // reference is cleared.
                if (current is Object unit && unit == null)
                    current = null;

                return current;
            }
        }

        public Transform CurrentTransform
        {
            get
            {
                IUnitController unit = Current;

                return unit == null ? null : unit.Transform;
            }
        }

        public void SetCurrent(IUnitController controller)
        {
            // Null clears the current controller without sending any event.
            current = controller;

            if (controller == null)
                return;

            AddController(controller);
            Event(Message.Choose, controller.Transform, controller);
        }

        public void AddController(IUnitController unit)
        {
            if (unit == null || controllers.Contains(unit))
                return;

            controllers.Add(unit);
        }

        public IUnitController GetAngleTech(IUnitController unit)
        {
            if (unit == null || unit.Transform == null)
                return null;

            IUnitController target = null;
            float distance = techDistance;

            // Iterating backwards lets RemoveAt drop dead entries without skipping the next one.
            for (int i = controllers.Count - 1; i >= 0; i--)
            {
                IUnitController other = controllers[i];

                if (other == null || (other is Object otherObject && otherObject == null))
                {
                    controllers.RemoveAt(i);
                    continue;
                }

                // Skips the unit itself, disabled controllers and teammates.
                if (other == unit || !other.Enabled || other.Team == unit.Team)
                    continue;

                Vector3 direction = other.Transform.position - unit.Transform.position;
                direction.y = 0;

                // The limit shrinks to the best distance found, so the nearest unit wins. Example:
                // candidates at 20 and then 12 give 12, and a later one at 15 is rejected.
                if (direction.magnitude > distance || Vector3.Angle(unit.Transform.forward, direction) > techAngle)
                    continue;

                distance = direction.magnitude;
                target = other;
            }

            return target;
        }

        public abstract int GetPosition(IPlayer player);

        public abstract int GetEffect(int team);

        public abstract Material GetMaterial(int team);

        public abstract IUnitController PrepareToBattle(GameObject go, string dataUnitId, bool isMe, int team);

        public abstract void AddPlayer(GameObject player);

        public abstract void RemovePlayer(GameObject player);

        public abstract void SetActionSphere(GameObject go, string dataUnitId, int team, float radius);
        #endregion

        protected virtual void Start()
        {
            StaticType.UI.AddSubscriber(this);
        }
    }
}
