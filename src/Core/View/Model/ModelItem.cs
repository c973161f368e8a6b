/*
 * Model for equipment items. It adds the customize type used to pick an attachment point and the
 * SkinnedMeshRenderer whose mesh, texture and bones are copied onto a character.
 */
using UnityEngine;

namespace CyreLor
{
    public class ModelItem : Model
    {
        [SerializeField] private CustomizeType type;
        [SerializeField] private SkinnedMeshRenderer skin;

        public override void Init()
        {
            // Init searches this object and its children, while the Skin getter's fallback looks
            // only on this object.
            skin = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        #region IModel

        public override ModelType Type
        {
            get
            {
                return ModelType.Item;
            }
        }

        #endregion

        public CustomizeType CustomizeType
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public SkinnedMeshRenderer Skin
        {
            get
            {
                if (skin == null)
                {
                    skin = GetComponent<SkinnedMeshRenderer>();
                }
                return skin;
            }
        }
    }
}
