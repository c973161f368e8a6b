/*
 * Follows a target from above, with three view modes, a stick-driven offset and eased zoom. Start
 * sets this as the shared camera instance, takes the game manager's current transform as the
 * target, subscribes to UI messages, starts a zoom and applies the default mode. Reaction turns
 * messages into state: target choice, stick axes from a keyed dictionary, page changes, a random
 * battle rotation, zoom and mode switching. Update slides the camera toward the target plus a
 * rotated stick offset. Zoom runs as a single coroutine that changes either the orthographic size
 * or the camera's local depth, depending on the projection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class TopDownCamera : CameraBehaviour
    {
        [SerializeField]
        private float speed = 10;

        [SerializeField]
        private float offset = 2.5f;

        [SerializeField]
        private Transform target;

        /// <summary>
        /// Perspective zoom is the camera's local z distance; orthographic zoom is the orthographic
        /// size.
        /// </summary>
        [SerializeField]
        private Clamper zoomConstraints = new Clamper(-30, -18, -18);

        [SerializeField]
        private Clamper zoomOrtographic = new Clamper(10, 10, 30);

        [SerializeField]
        private CameraMode defaultMode = CameraMode.Ortographic45;
        private Vector2 axisLeft;
        private Vector2 axisRight;
        private Vector3 axisDelta;
        private Vector3 point;
        private Vector3 additional;
        private CameraMode mode;
        private Page page = Page.Base;
        private Coroutine coroutine;

        /// <summary>
        /// Yaw steps, in degrees, that are added on entering battle.
        /// </summary>
        private float[] randomY = new float[] {90, -90, 180, 0};
        private Vector3 eulerAngles;
        private float axisX;
        private float axisY;

        private void SwitchMode()
        {
            // Cycles Perspective to Ortographic90 to Ortographic45; Ortographic45 and any other
            // mode go to Perspective.
            var newMode = mode == CameraMode.Perspective ? CameraMode.Ortographic90 : (mode == CameraMode.Ortographic90 ? CameraMode.Ortographic45 : CameraMode.Perspective);
            ChangeMode(newMode);
        }

        private void ChangeMode(CameraMode mode)
        {
            Camera.orthographic = mode != CameraMode.Perspective;

            if ( Camera.orthographic )
            {
                // Ortographic45 turns the rig 135 degrees around y and Ortographic90 leaves it at
                // 0. eulerAngles is stored because Update uses its yaw to rotate the stick offset.
                eulerAngles = new Vector3(0, mode == CameraMode.Ortographic45 ? 135 : 0, 0);
                transform.eulerAngles = eulerAngles;
                // A negative near plane lets the orthographic camera still draw geometry that ends
                // up behind it.
                Camera.nearClipPlane = -100;
                // The tilt is set on the camera's parent, so the camera needs a parent transform.
                // It is 45 degrees in orthographic modes and 50 in perspective.
                Camera.transform.parent.localEulerAngles = new Vector3(45, 0, 0);
            }
            else
            {
                Camera.nearClipPlane = 0.01f;
                eulerAngles = Vector3.zero;
                transform.eulerAngles = eulerAngles;
                Camera.transform.parent.localEulerAngles = new Vector3(50, 0, 0);
            }

            this.mode = mode;
        }

        public override void SetTarget(Transform target)
        {
            base.SetTarget(target);

            this.target = target;
        }
        
        protected override Ray GetRay()
        {
            Vector3 mousePosition = Input.mousePosition;
            return Camera.ScreenPointToRay( mousePosition );
        }

        protected override void Start()
        {
            base.Start();

            // Sets the shared static instance held by the base class.
            CameraBehaviour.instance = this;

            if ( transform == null )
            {
                Debug.LogError("SET transform!!!", this);
                return;
            }

            if (StaticType.GameManager.Instance<IGameManager>() != null)
                SetTarget( StaticType.GameManager.Instance<IGameManager>().CurrentTransform );

            StaticType.UI.AddSubscriber(this);

            // Zoom starts before the mode is applied, so it follows whichever projection the
            // camera had at that moment.
            SetZoom(0);
            ChangeMode(defaultMode);
        }

        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
            StaticType.UI.RemoveSubscriber(this);
        }

        private void Update()
        {
            if ( transform == null ) return;
            if ( target == null ) return;

            // Normalises the stored left stick in place, so any non-zero left input gives a unit
            // offset whatever its strength; the right stick is added unnormalised.
            axisLeft.Normalize();

            this.axisDelta.Set(axisLeft.x + axisRight.x, 0, axisLeft.y + axisRight.y);

            // Rotates the stick offset by the rig's yaw so stick directions turn with the rig.
            // Example: offset 2.5, left stick (1, 0), no right stick and yaw 0 put the goal 2.5
            // units along world x from the target.
            additional = Quaternion.Euler(0, eulerAngles.y, 0) * axisDelta;
            point = target.position + additional * offset;
            // Interpolates toward the goal by speed times deltaTime each frame (10 × 0.016 is
            // about 0.16 of the way), so the camera trails the target instead of snapping to it.
            transform.position = Vector3.Slerp(transform.position, point, Time.deltaTime * speed);
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(point, 0.5f);
        }

        public override void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Choose:
                    SetTarget(parameters.Get<Transform>(0));
                break;

                case Message.Axis:
                    // Keys 0 and 1 are the left stick and keys 2 and 3 the right; a missing key
                    // yields 0.
                    var axis = parameters.Get<Dictionary<int, float>>(0);

                    axis.TryGetValue(0, out axisX);
                    axis.TryGetValue(1, out axisY);

                    // On the battle page a zero left stick is ignored, so the last non-zero offset
                    // stays in place; on other pages a zero clears it.
                    if (axisX != 0 || axisY != 0 || page != Page.Battle)
                    {
                        this.axisLeft.x = axisX;
                        this.axisLeft.y = axisY;
                    }

                    axis.TryGetValue(2, out this.axisRight.x);
                    axis.TryGetValue(3, out this.axisRight.y);

                    break;

                case Message.SetPage:
                    page = parameters.Get<Page>(0);

                    switch (page)
                    {
                        case Page.Base:
                        case Page.Main:
                            SetZoom(0);
                            break;

                        case Page.Shop:
                            // The shop page zooms to a fixed -0.49 and resets yaw to the mode's
                            // base angle, which undoes any battle rotation.
                            SetZoom(-0.49f);

                            if (Camera.orthographic)
                            {
                                eulerAngles = new Vector3(0, mode == CameraMode.Ortographic45 ? 135 : 0, 0);
                                transform.eulerAngles = eulerAngles;
                            }
                            else
                            {
                                eulerAngles = Vector3.zero;
                                transform.eulerAngles = eulerAngles;
                            }
                            break;

                        default:
                            break;
                    }

                    break;

                case Message.ToBattle:
                    // Adds one of the randomY steps to the current yaw, so repeated battles
                    // accumulate rotation.
                    eulerAngles += new Vector3(0, randomY.RandomElement(), 0);
                    transform.eulerAngles = eulerAngles;
                    break;

                case Message.Zoom:
                    SetZoom(parameters.Get<float>(0));
                    break;

                case Message.SwitchCamera:
                    SwitchMode();
                    break;
            }
        }

        private void SetZoom(float percent)
        {
            // Stops the running zoom so that two coroutines never drive the same value.
            if (coroutine != null) StopCoroutine(coroutine);

            if (Camera.orthographic)
            {
                coroutine = StartCoroutine( SetZoomOrtographic(percent) );
            }
            else
            {
                coroutine = StartCoroutine( SetZoomPerspective(percent) );
            }
        }

        private IEnumerator SetZoomOrtographic(float percent)
        {
            // The target is computed once; the loop then lerps current toward it by deltaTime
            // times 2 per frame and snaps once it is within 0.01.
            float target = zoomOrtographic.GetPercent(percent);
            
            while (Mathf.Abs(zoomOrtographic.current - target) > 0.01f)
            {
                zoomOrtographic.current = Mathf.Lerp(zoomOrtographic.current, target, Time.deltaTime * 2);
                Camera.orthographicSize = zoomOrtographic.current;
                yield return null;
            }

            zoomOrtographic.current = target;
            Camera.orthographicSize = zoomOrtographic.current;
        }

        private IEnumerator SetZoomPerspective(float percent)
        {
            float target = zoomConstraints.GetPercent(percent);

            while (Mathf.Abs(zoomConstraints.current - target) > 0.01f)
            {
                zoomConstraints.current = Mathf.Lerp(zoomConstraints.current, target, Time.deltaTime * 2);
                Camera.transform.localPosition = new Vector3(0, 0, zoomConstraints.current);
                yield return null;
            }

            zoomConstraints.current = target;
            // Ends by writing the exact target, which removes the small gap the lerp leaves.
            Camera.transform.localPosition = new Vector3(0, 0, zoomConstraints.GetPercent(percent));
        }
    }
}
