/*
 * Drives a camera rig from mouse or touch. Each frame, Update turns a one-finger or left-button
 * drag into yaw, pitch or a step up or down, and a pinch or the scroll wheel into zoom along the
 * camera's local z. A tap or click inside a central screen area becomes a raycast that reports
 * hits on Cube or Field objects to the UI. The inMove and checkInput flags link these steps: tap
 * detection is off while a drag runs and on the frame it ends, so letting go of a drag is not
 * taken as a tap. Arrow-key button messages and large vertical swipes both step the rig through
 * one coroutine at a time.
 */
using UnityEngine;
using System.Collections;

namespace CyreLor
{
    public class FixedCamera : MonoBehaviour, ISubscriber
    {
        #region Fields

        [SerializeField]
        private float zoomSpeed = 50.0f;
        /// <summary>
        /// Min, current and max local z of the camera; current is applied in Start.
        /// </summary>
        [SerializeField]
        private Clamper zoomConstraints = new Clamper(20.0f, 20.0f, 90.0f);
        /// <summary>
        /// Transform whose local x angle is the pitch set by vertical drags.
        /// </summary>
        [SerializeField]
        private Transform swipeTransform = null;
        [SerializeField]
        private Camera camera = null;
        [SerializeField]
        private float moveSpeed = 10.0f;
        [SerializeField]
        private float rotationSpeed = 10.0f;
        [SerializeField]
        private float swipeSpeed = 10.0f;
        /// <summary>
        /// Min, current and max pitch in degrees for vertical drags.
        /// </summary>
        [SerializeField]
        private Clamper swipeConstraints = new Clamper(20.0f, 40.0f, 70.0f);
        [SerializeField]
        private bool inMove = false;
        /// <summary>
        /// Screen area where taps count, rebuilt each frame from the screen size.
        /// </summary>
        private Rect rect;
        [SerializeField]
        private bool inZoom = false;
        private float oldDistance = 0.0f;
        private Vector2 oldMousePosition;
        [SerializeField]
        private float cast = 250f;
        [SerializeField]
        private LayerMask mask = 0;
        private Ray ray;
        private RaycastHit hit;
        [SerializeField]
        private bool checkInput = true;
        private Vector2 position = Vector2.zero;
        private Coroutine moveCoroutine;
        [SerializeField]
        private bool swipeRotate = true;

        #endregion

        public bool SwipeRotate { get => swipeRotate; set => swipeRotate = value; }

        public string Description { get; set; }

        public void Reaction(Message message, params object[] parameters)
        {
            // Only Down events on the left and right arrows act: left steps the rig down one unit
            // and right steps it up one.
            if (message == Message.Button && parameters.Get<ButtonMode>(0) == ButtonMode.Down)
            {
                ButtonKey key =  parameters.Get<ButtonKey>(0);
                switch (key)
                {
                    case ButtonKey.LeftArrow:
                        {
                            Move(-1);
                            break;
                        }
                    case ButtonKey.RightArrow:
                        {
                            Move(1);
                            break;
                        }
                }
                
            }
        }
        // Start is called before the first frame update
        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.Input, this);
            this.SetZoom(this.zoomConstraints.current);
            Input.multiTouchEnabled = true;
        }

        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
        }
        // Update is called once per frame
        void Update()
        {
            // Taps count only inside a rect that leaves out an eighth of the width on each side
            // and the top sixth. On a 1920 by 1080 screen, x runs from 240 to 1680 and y from 0 to
            // 900, with the screen origin at the bottom left.
            float xValue = Screen.width / 8;
            float yValue = Screen.height / 6;
            this.rect = new Rect(xValue, 0, Screen.width - xValue * 2, Screen.height - yValue);
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.touches[0];
                    // A single touch drags with its own frame delta, and any movement past the
                    // threshold marks a drag in progress.
                    if (CheckRotateAndMovement(touch.deltaPosition))
                    {
                        this.inMove = true;
                        this.checkInput = false;
                    }
                }
                else
                {
                    // When the drag ends, this frame is still kept from counting as a tap. The
                    // next frame without touches turns tap detection back on.
                    if (this.inMove)
                    {
                        this.inMove = false;
                        this.checkInput = false;
                    }
                    else
                    {
                        this.checkInput = true;
                    }
                }
            }
            else
            {
                Vector2 mousePosition = Input.mousePosition;
                if (Input.GetMouseButton(0))
                {
                    // The mouse delta comes from the position stored at the end of the last frame.
                    Vector2 delta = mousePosition - this.oldMousePosition;
                    if (CheckRotateAndMovement(delta))
                    {
                        this.inMove = true;
                        this.checkInput = false;
                    }
                }
                else
                {
                    if (this.inMove)
                    {
                        // inMove is cleared only on the frame the button comes up, and checkInput
                        // stays false on that frame, so the release of a drag is not read as a
                        // click.
                        if (Input.GetMouseButtonUp(0))
                            this.inMove = false;
                        this.checkInput = false;
                    }
                    else
                    {
                        this.checkInput = true;
                    }
                }
                this.oldMousePosition = mousePosition;
            }

            if (Application.isMobilePlatform)
            {
                if (Input.touchCount == 2)
                {
                    // Two fingers always turn taps off. On the first pinch frame, oldDistance is
                    // set to the current distance, so the first delta is 0 and the zoom does not
                    // jump.
                    this.checkInput = false;
                    Touch first = Input.touches[0];
                    Touch second = Input.touches[1];
                    float currentDistance = Vector2.Distance(first.position, second.position);
                    if (!this.inZoom)
                    {
                        this.oldDistance = currentDistance;
                    }

                    this.inZoom = true;
                    var delta = currentDistance - this.oldDistance;
                    // The pixel change is scaled by 0.1, so with CheckZoom's 0.1 threshold a pinch
                    // must change by at least 1 pixel in a frame to zoom.
                    CheckZoom(delta * 0.1f);
                    this.oldDistance = currentDistance;
                }
                else
                {
                    this.inZoom = false;
                }
            }
            else
            {
                // On desktop, the scroll wheel's vertical delta drives zoom directly.
                if (CheckZoom(Input.mouseScrollDelta.y))
                {
                    this.inZoom = true;
                }
            }

            if (this.checkInput)
            {
                CheckInput();
            }
        }

        private bool CheckZoom(float delta)
        {
            // Deltas under 0.1 in size are ignored and return false. Otherwise the step is delta
            // times deltaTime times zoomSpeed: one scroll notch (1) at 0.02 s and speed 50 moves
            // current by 1.0. The result passes through the Clamper's Set before it is applied.
            if (Mathf.Abs(delta) < 0.1f)
                return false;
            this.zoomConstraints.Set(this.zoomConstraints.current + delta * Time.deltaTime * this.zoomSpeed);
            SetZoom(this.zoomConstraints.current);
            return true;
        }

        private void SetZoom(float value)
        {
            Vector3 localPosition = this.camera.transform.localPosition;
            localPosition.z = value;
            this.camera.transform.localPosition = localPosition;
        }

        private void SetSwipe(float angle)
        {
            Vector3 localEulerAngle = this.swipeTransform.localEulerAngles;
            localEulerAngle.x = angle;
            this.swipeTransform.localEulerAngles = localEulerAngle;
        }

        /// <summary>
        /// Movements under 0.1 in length are ignored. Mostly horizontal movement turns this
        /// transform about y. Mostly vertical movement either changes pitch or, with swipeRotate
        /// off, steps the rig.
        /// </summary>
        private bool CheckRotateAndMovement(Vector2 delta)
        {
            if (delta.magnitude < 0.1f)
                return false;
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                Vector3 localEulerAngle = this.transform.localEulerAngles;
                localEulerAngle.y += delta.x * Time.deltaTime * this.rotationSpeed;
                this.transform.localEulerAngles = localEulerAngle;
            }
            else
            {
                if (this.swipeRotate)
                {
                    this.swipeConstraints.Set(this.swipeConstraints.current + delta.y * Time.deltaTime * this.swipeSpeed);
                    SetSwipe(this.swipeConstraints.current);
                }
                else
                {
                    // A step needs more than an eighth of the screen height in one frame, for
                    // example over 135 pixels on a 1080-pixel screen, and upward movement steps
                    // up. The method still returns true for any vertical drag past the threshold,
                    // even when no step starts.
                    if (delta.y > Screen.height / 8)
                    {
                        Move(1);
                    }
                    if (delta.y < -(Screen.height / 8))
                    {
                        Move(-1);
                    }
                }
            }
            return true;
        }

        private void Move(int direction)
        {
            // Calls made while a step is running are ignored, so only one step happens at a time.
            if (this.moveCoroutine == null)
            {
                this.moveCoroutine = StartCoroutine(MoveCoroutine(direction));
            }
        }

        private IEnumerator MoveCoroutine(int direction)
        {
            Vector3 localPostion = transform.localPosition;
            // A downward step is refused below local y 1.0: at y 0.5 it is refused, while at y 1.0
            // the rig goes to 0.
            if (direction < 0 && localPostion.y < 1.0f)
            {
                this.moveCoroutine = null;
                yield break;
            }
            Vector3 target = localPostion + Vector3.up * direction;
            // Eases toward the target by a fraction of moveSpeed times deltaTime per frame until
            // it is within 0.05, then snaps exactly to the target.
            while (Vector3.Distance(localPostion, target) > 0.05f)
            {
                localPostion = Vector3.Slerp(localPostion, target, this.moveSpeed * Time.deltaTime);
                this.transform.localPosition = localPostion;
                yield return null;
            }
            this.transform.localPosition = target;
            // The coroutine handle is cleared before the UI is told of the step, so a new step can
            // be started from the Movement reaction.
            this.moveCoroutine = null;

            ExtensionsBase.Reaction(StaticType.UI, Message.Movement, direction);
        }

        private void CheckInput()
        {
            bool check = false;
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.touches[0];
                    // A touch counts as a tap on the frame it ends; on desktop, a click counts on
                    // the frame the left button is released.
                    if (touch.phase == TouchPhase.Ended)
                    {
                        check = true;
                        this.position = touch.position;
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonUp(0))
                {
                    this.position = Input.mousePosition;
                    check = true;
                }
            }

            if (check)
            {
                // Taps outside rect are dropped before any raycast.
                if (!this.rect.Contains(this.position)) return;
                this.ray = this.camera.ScreenPointToRay(this.position);
                if (Physics.Raycast(this.ray, out this.hit, this.cast, this.mask))
                {
                    // Only objects tagged Cube or Field report a Hit, which carries the hit point
                    // and the collider's game object.
                    if (this.hit.transform.CompareTag("Cube") || this.hit.transform.CompareTag("Field"))
                        ExtensionsBase.Reaction(StaticType.UI, Message.Hit, this.hit.point, this.hit.collider.gameObject);
                }
            }
        }

        private void OnDrawGizmos()
        {
            // Draws the last tap ray and hit point in the scene view.
            Debug.DrawLine(this.ray.origin, this.hit.point, Color.yellow);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(this.hit.point, 0.15f);
        }
    }
}
