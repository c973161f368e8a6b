/*
 * Base component for spawned models. It holds serialized placement offsets per attachment point,
 * optional IK elements and an animator controller. It exposes an id and a type that subclasses
 * replace. SetParent attaches the model under a transform using the offsets stored for the given
 * point type and picks the local or remote player layer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class Model : MonoBehaviour, IModel
    {
        /// <summary>
        /// Stays -1 until an id is assigned through ID.
        /// </summary>
        [SerializeField] protected int id = -1;
        [SerializeField] private Vector3 parentPosition = new Vector3(-0.13f, 0, 0);
        [SerializeField] private Vector3 parentEulerAngles = new Vector3(0, 0, 0);
        [SerializeField] private ModelPointSettings[] settings;
        [SerializeField] private IKElement[] ikElements;
        [SerializeField] private RuntimeAnimatorController controller;

        private Dictionary<ModelPointType, ModelPointSettings> modelPointSettingsDictionary;

        public Vector3 ParentEulerAngles
        {
            get
            {
                return parentEulerAngles;
            }
        }

        public Vector3 ParentPosition
        {
            get
            {
                return parentPosition;
            }
        }

        public RuntimeAnimatorController Controller
        {
            get
            {
                return controller;
            }
        }

        private Dictionary<ModelPointType, ModelPointSettings> ModelPointSettingsDictionary 
        {
            // Built on first access and then cached, so later changes to settings are not seen. If
            // two entries share a Type, the later one wins.
            get
            {
                if (modelPointSettingsDictionary == null)
                {
                    modelPointSettingsDictionary = new Dictionary<ModelPointType, ModelPointSettings>();
                    for (int i = 0; i < settings.Length; i++)
                    {
                        modelPointSettingsDictionary[settings[i].Type] = settings[i];
                    }
                }

                return modelPointSettingsDictionary;
            }
        }

        public virtual IIKElement[] IKElements
        {
            get
            {
                return ikElements;
            }
        }

        public virtual void Init()
        {
        }

        #region IModel

        public virtual ModelType Type
        {
            get
            {
                return ModelType.None;
            }
        }

        public virtual int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        #endregion

        /// <summary>
        /// Returns a new list on each call holding the IK elements whose Type matches, in array
        /// order. If none match, the list is empty.
        /// </summary>
        public List<IIKElement> GetIKByType(IKType type)
        {
            List<IIKElement> result = new List<IIKElement>();
            for (int i = 0; i < IKElements.Length; i++)
            {
                if (IKElements[i].Type == type)
                {
                    result.Add(IKElements[i]);
                }
            }

            return result;
        }

        public virtual void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public virtual void SetParent(Transform parent, ModelPointType type)
        {
            ModelPointSettings settings = null;

            Vector3 position = Vector3.zero;
            Vector3 euler = Vector3.zero;

            // When no settings exist for the point type, the model gets zero local position and
            // rotation.
            if (ModelPointSettingsDictionary.TryGetValue(type, out settings))
            {
                position = settings.LocalPosition;
                euler = settings.LocalEuler;
            }

            transform.SetParent(parent, position, euler);
            // FirstPerson points use the "LocalPlayer" layer, and every other point type uses
            // "RemotePlayer".
            gameObject.SetLayer(LayerMask.NameToLayer((type == ModelPointType.FirstPerson) ? "LocalPlayer" : "RemotePlayer"));
        }

        public virtual void DestroySelf()
        {
            // DestroyImmediate removes the object at once rather than at the end of the frame, so
            // callers can replace it within the same call.
            DestroyImmediate(gameObject);
        }

        private void OnDisable()
        {

        }

        private void OnDestroy()
        {

        }

        private void OnDrawGizmos()
        {
        }
    }
}
