/*
 * Runs a first-person camera: mouse axis input becomes pitch on its own transform and yaw on a
 * separate rotation object, with recoil, zoom-scaled sensitivity and optional auto-aim. Awake
 * stores it in the static container. Start registers it with the camera switcher and input.
 * Reaction mostly sets fields that FixedUpdate reads later. Each FixedUpdate either hands the view
 * to the AutoAimer (zoomed, locked on and no mouse movement) or applies axis input, clamps pitch,
 * subtracts recoil and eases toward the current stance anchor. It then casts a ray and sends the
 * hit point to subscribers as Message.Aiming.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class FirstPersonCamera : MonoBehaviour, ICamera, IStatic
    {
        /// <summary>
        /// Overwritten on every read of Sencitivity, so the serialized value has no lasting effect.
        /// </summary>
        [SerializeField]
        private Vector2 sencitivity;

        [SerializeField]
        private LayerMask mask = 0;

        [SerializeField]
        private Vector2 axis = new Vector2(0, 0);

        [SerializeField]
        private Vector2 sencitivityNormal = new Vector2(100f, 50f);
        [SerializeField]
        private Vector2 sencitivityZoom = new Vector2(10f, 5f);

        /// <summary>
        /// x is the base pitch in degrees, held within -85..85 on the manual path, and y is the
        /// yaw, which has no bound. Recoil is applied on top of x and never stored into it here.
        /// </summary>
        [SerializeField]
        private Vector3 currentEulerAngles;

        [SerializeField]
        private Camera camera;
        [SerializeField]
        private Transform rotationObject;
        [SerializeField]
        private Recoil recoil;
        [SerializeField]
        private Transform normalPosition;
        [SerializeField]
        private Transform crouchPosition;
        [SerializeField]
        private Transform deathPosition;
        [SerializeField]
        private Transform cameraTransform;
        [SerializeField]
        private Camera handsCamera;

        [SerializeField]
        private AutoAimer autoAimer;

        /// <summary>
        /// The stance anchor the camera eases toward. It is set in Start and changed by the
        /// Destroy, Respawn and Crouch messages.
        /// </summary>
        private Transform currentPosition;
        private RaycastHit hit;
        private Ray rayFromCamera;
        /// <summary>
        /// Rest local position of the hands camera's second child, captured in Start. The recoil
        /// offset is added to it every FixedUpdate.
        /// </summary>
        private Vector3 handsPos;
        private ICameraEffecter cameraEffecter;
      
        private List<ISubscriber> subscribers;
        private Coroutine recoilRoutine;
        /// <summary>
        /// OnEnable runs before Start on the first activation, so this flag leaves the first input
        /// subscription to Start. Later re-enables subscribe in OnEnable.
        /// </summary>
        private bool started;

        public ICameraEffecter Effecter
        {
            get
            {
                if (cameraEffecter == null)
                {
                    cameraEffecter = GetComponent<ICameraEffecter>();
                }
                return cameraEffecter;
            }
        }
        private Vector2 Sencitivity
        {
            get
            {
                 // When zoomed, the value is interpolated from zoom to normal by Percent. With
                 // zoom (10,5), normal (100,50) and Percent 0.5 it gives (55,27.5). The mouse
                 // option then scales it by value/100, so an option of 50 halves it.
                 sencitivity = Effecter.InZoom ? sencitivityZoom + Effecter.ZoomFOV.Percent * (sencitivityNormal - sencitivityZoom) : sencitivityNormal;
                
                if (StaticType.Options.Exists())
                {
                    sencitivity *= StaticType.Options.Instance<IOptions>().GetValue(OptionType.MouseSensitivity) * 0.01f;
                }
                return sencitivity;
            }
        }

        public Camera Camera => camera;
        public Transform Transform => transform;
        public Vector3 PointFromCamera { get; set; }

        public void SetTarget(Transform target)
        {

        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored, and the same check also stops a second add of one
            // subscriber.
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }
        public void Event(Message message, params object[] parameters)
        {
            // Count is re-read on each step, so the list is walked by index rather than with an
            // enumerator.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.MainCamera;
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        public string Description { get => "[FirstPersonCamera] " + name; set => name = value; }
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Button:

                    // A Fire2 press toggles against the current zoom state. While zoomed, the
                    // hands camera renders nothing (mask 0); otherwise it renders only the
                    // LocalPlayer layer. The UI is told the new state.
                    if (handsCamera != null && parameters.Get<ButtonKey>(0) == ButtonKey.Fire2 && parameters.Get<ButtonMode>(0) == ButtonMode.Down)
                    {
                        bool zoom = !Effecter.InZoom;

                        handsCamera.cullingMask = zoom ? 0 : 1 << LayerMask.NameToLayer("LocalPlayer");

                        StaticType.UI.Event(Message.Zoom, zoom);
                    }
                    break;

                case Message.Axis:

                    Axis axisType = parameters.Get<Axis>(0);
                    switch (axisType)
                    {
                        case Axis.Mouse_X:
                            // The latest axis value persists until the next axis message replaces
                            // it, and FixedUpdate keeps applying it each step.
                            axis.x = parameters.Get<float>(0);
                            break;

                        case Axis.Mouse_Y:
                            axis.y = parameters.Get<float>(0);
                            break;
                    }
                    break;

                case Message.Recoil:

                    Debug.LogFormat(this, "Recoil!");

                    // recoilRoutine is never reset to null, so after the first recoil every new
                    // one takes this branch. It stops the pending routine and subtracts the
                    // current recoil value from the stored pitch, the same sign FixedUpdate uses.
                    if (recoilRoutine != null)
                    {
                        StopCoroutine(recoilRoutine);
                        currentEulerAngles.x -= recoil.Value;
                    }
                    // The recoil starts after a 0.02 second delay, with its power taken from the
                    // first float parameter.
                    recoilRoutine = StartCoroutine(RecoilRoutine(0.02f, parameters.Get<float>(0)));
                    break;

                case Message.Destroy:

                    currentPosition = deathPosition;
                    // On death the hands camera is hidden, and Respawn shows it again.
                    handsCamera.gameObject.SetActive(false);
                    break;

                case Message.Respawn:

                    currentPosition = normalPosition;
                    handsCamera.gameObject.SetActive(true);
                    break;

                case Message.Crouch:

                    if (parameters.Get<bool>(0))
                    {
                        currentPosition = crouchPosition;
                    }
                    else
                    {
                        currentPosition = normalPosition;
                    }
                    break;
            }
        }
        public string Name => name;
        public bool IsMain => true;
        public void Activate(bool on)
        {
            Camera.enabled = on;
        }
        public void RegisterInSwitcher()
        {
            if (StaticType.CameraSwitcher.Exists())
            {
                StaticType.CameraSwitcher.Instance<ICameraSwitcher>().AddCamera(this);
            }
        }
        public void UnRegisterInSwitcher()
        {
            if (StaticType.CameraSwitcher.Exists())
            {
                StaticType.CameraSwitcher.Instance<ICameraSwitcher>().RemoveCamera(this);
            }
        }

        private IEnumerator RecoilRoutine(float delay, float power)
        {
            yield return new WaitForSeconds(delay);
            recoil.Start(this, power);
        }

        private void Awake()
        {
            SaveInstance();
        }
        private void Start()
        {
            RegisterInSwitcher();

            currentPosition = normalPosition;

            if (gameObject.activeSelf)
            {
                StaticType.Input.AddSubscriber(this);
            }

            // Requires the hands camera to have at least two children.
            handsPos = handsCamera.transform.GetChild(1).localPosition;
            // The rotation object is passed as the yaw root and this transform as the pitching
            // camera, which matches the axes AutoAimer.Rotate keeps for each.
            autoAimer.Init(rotationObject, Transform);
            started = true;
        }
        private void OnEnable()
        {
            if (started)
            {
                StaticType.Input.AddSubscriber(this);
            }
        }
        private void OnDisable()
        {
            StaticType.Input.RemoveSubscriber(this);
        }
        private void OnDestroy()
        {
            UnRegisterInSwitcher();
            DeleteInstance();
        }
        private void FixedUpdate()
        {
            autoAimer.Check();

            // Auto-aim runs only when zoomed, locked on and the axis is exactly zero, so any mouse
            // movement returns the view to manual control.
            if (Effecter.InZoom && autoAimer.Active && axis.magnitude == 0)
            {
                axis = autoAimer.Update(recoil.Value);

                // The angles left by auto-aim are read back so that manual control resumes from
                // them without a jump.
                currentEulerAngles.x = Transform.localEulerAngles.x;
                // localEulerAngles are in 0..360, so 350 becomes -10 here to keep the ±85 clamp
                // meaningful.
                if (currentEulerAngles.x > 180)
                {
                    currentEulerAngles.x -= 360;
                }

                currentEulerAngles.y = rotationObject.localEulerAngles.y;
            }
            else
            {
                // Example: axis.y 1, a fixed step of 0.02 and a y sensitivity of 50 lower x by 1
                // degree, which tilts the view upward.
                currentEulerAngles.x -= axis.y * Time.fixedDeltaTime * Sencitivity.y;
                currentEulerAngles.y += axis.x * Time.fixedDeltaTime * Sencitivity.x;

                if (currentEulerAngles.x > 85)
                {
                    currentEulerAngles.x = 85;
                }
                if (currentEulerAngles.x < -85)
                {
                    currentEulerAngles.x = -85;
                }

                // Subtracting recoil raises the view without altering the stored base pitch.
                Transform.localEulerAngles = (currentEulerAngles.x - recoil.Value) * Vector3.right;
                rotationObject.localEulerAngles = currentEulerAngles.y * Vector3.up;

                // Each step covers a fixed-step * 2 fraction of the remaining distance; at 0.02
                // that is 4%.
                Transform.position = Vector3.Slerp(Transform.position, currentPosition.position, Time.fixedDeltaTime * 2f);
            }

            // The hands are pushed back along local z by recoil/60, so a recoil of 3 gives -0.05.
            handsCamera.transform.GetChild(1).localPosition = handsPos + new Vector3(0, 0, -recoil.Value / 60f);

            Ray();
        }
        private void Ray()
        {
            // The origin is shifted along forward by -1.25 times the local z. A local z of -2
            // therefore starts the ray 2.5 units ahead of cameraTransform.
            rayFromCamera.origin = cameraTransform.position - cameraTransform.forward * cameraTransform.localPosition.z * 1.25f;
            rayFromCamera.direction = cameraTransform.forward;

            // When nothing on the mask is hit within range, the point falls 500 units down the
            // ray.
            PointFromCamera = rayFromCamera.origin + rayFromCamera.direction * 500f;

            if (Physics.Raycast(rayFromCamera, out hit, 500f, mask))
            {
                PointFromCamera = hit.point;
            }

            Event(Message.Aiming, PointFromCamera, rayFromCamera);
        }
        private void OnDrawGizmos()
        {
            autoAimer.Draw();
        }
    }
}
