/*
 * Steers a camera and its body root toward the closest visible target while aiming. Init must run
 * first to supply both transforms. Check fetches the shared target list once, then picks the
 * target that is at least 10 units away, has a clear line on the mask, and has the smallest view
 * angle under 4 degrees. Update eases both transforms toward that target and drops it once it is 6
 * degrees or more off the camera's forward or something on the mask blocks it. Active is true
 * exactly while a target is held.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class AutoAimer
    {
        /// <summary>
        /// Layers that count as obstacles in the line-of-sight linecasts of Check and Update.
        /// </summary>
        [SerializeField]
        private LayerMask mask;
        /// <summary>
        /// Turned only around its local yaw by Rotate, while camera is turned only around its local
        /// pitch. Both are null until Init runs.
        /// </summary>
        private Transform root;
        private Transform camera;

        private IAimingTarget target;
        /// <summary>
        /// Fetched from the container on the first Check and reused afterwards.
        /// </summary>
        private List<IAimingTarget> targets;
        private Coroutine coroutine;
        private RaycastHit hit;

        [SerializeField]
        private Vector2 axis;

        /// <summary>
        /// The setter unsubscribes from the old target's destroy event before swapping, so a
        /// destroyed former target cannot clear a newer one. Active follows whether the new value
        /// is null.
        /// </summary>
        private IAimingTarget Target
        {
            get
            {
                return target;
            }
            set
            {
                if (target != null)
                {
                    target.OnDestroyEvent -= OnTargetDestroy;
                }

                target = value;

                if (target != null)
                {
                    Active = true;
                    target.OnDestroyEvent += OnTargetDestroy;
                }
                else
                {
                    Active = false;
                }
            }
        }

        public bool Active { get; private set; }

        private void OnTargetDestroy()
        {
            Target = null;
        }

        /// <summary>
        /// The aim point is raised by recoil units along world up. The method always returns
        /// Vector2.zero.
        /// </summary>
        public Vector2 Update(float recoil)
        {
            if (Target != null)
            {
                Rotate(Target.Transform.position + Vector3.up * recoil, camera, Vector3.right);
                Rotate(Target.Transform.position + Vector3.up * recoil, root, Vector3.up);

                // Acquiring needs under 4 degrees but releasing needs 6 or more. A target at 5
                // degrees therefore stays locked, although Check would not pick it.
                if (Vector3.Angle(camera.forward, Target.Transform.position - camera.transform.position) >= 6)
                {
                    Target = null;
                }
                else if (Physics.Linecast(camera.position, Target.Transform.position, out hit, mask))
                {
                    Target = null;
                }
            }

            return Vector2.zero;
        }
        public void Init(Transform root, Transform camera)
        {
            this.root = root;
            this.camera = camera;
        }
        public void Check()
        {
            if (Active) return;

            if (targets == null)
            {
                targets = StaticType.AutoAimerContainer.Instance<IAimer>().Targets;
            }

            IAimingTarget target = null;
            float angle = -1f;

            foreach (var t in targets)
            {
                if (Vector3.Distance(t.Transform.position, camera.position) < 10) continue;
                if (Physics.Linecast(camera.position, t.Transform.position, out hit, mask)) continue;

                float currentAngle = Vector3.Angle(camera.forward, t.Transform.position - camera.position);

                if (currentAngle < 4)
                {
                    // An angle of -1 means nothing has been chosen yet, so the first target that
                    // qualifies is always taken.
                    if (angle == -1 || angle > currentAngle)
                    {
                        target = t;
                        angle = currentAngle;
                    }
                }
            }

            if (target != null)
            {
                Target = target;
            }
        }
        /// <summary>
        /// The rotation moves a Time.deltaTime * 4 fraction of the way toward looking at point.
        /// Then only the local Euler component along axis is kept and the others are zeroed. For
        /// example, with Vector3.right only the pitch survives.
        /// </summary>
        private void Rotate(Vector3 point, Transform transform, Vector3 axis)
        {
            Quaternion angle = transform.rotation;

            angle = Quaternion.Lerp(angle, Quaternion.LookRotation(point - transform.position), Time.deltaTime * 4f);
                       
            transform.rotation = angle;
            transform.localEulerAngles = axis * Vector3.Dot(transform.localEulerAngles, axis);
        }

        /// <summary>
        /// Uses Gizmos, so it must be called from a gizmo callback such as OnDrawGizmos.
        /// </summary>
        public void Draw()
        {
            if (Target != null)
            {
                Debug.DrawLine(camera.position, Target.Transform.position, Color.yellow);
                
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(Target.Transform.position, 0.15f);
            }
        }
    }
}
