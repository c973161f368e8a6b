/*
 * Floating damage number placed over a world point. Initialize pulls the position, camera, amount
 * and target out of the parameters. Init converts the point to canvas coordinates, prints the
 * amount and hands the target to the base SetTarget. Start picks a random animation state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class Damage : ItemContext, IUIItem
    {
        //================================================================================
        //Variables
        //================================================================================
        #region Variables

        [SerializeField]
        private int id;
        [SerializeField]
        private Text label;
        [SerializeField]
        private Animator animator;
        #endregion
        public int ID { get { return id; } set { id = value; } }

        public UIItemType ItemType { get { return UIItemType.ItemDamageContext; } }

        public void Initialize(object[] parameters)
        {
            Init(parameters.Get<Vector3>(0), parameters.Get<Camera>(0), parameters.Get<float>(0), parameters.Get<Transform>(0));
        }

        public void Move(int index)
        {
            Vector3 position = Vector3.zero;
            // Stacks entries downward: index 2 with a Height of 30 gives y = -60.
            position.y = -index * Height;
            rectTransform.anchoredPosition = position;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        //================================================================================
        //Methods
        //================================================================================
        #region Methods
        private void Init(Vector3 position, Camera camera, float damage, Transform target)
        {
            mainCamera = camera;
            canvasScaler = FindObjectOfType<CanvasScaler>();
            // LocalOffset is added in world space before the point is projected to screen pixels.
            Vector3 point = camera.WorldToScreenPoint(position + LocalOffset);
            Vector3 coefficient = canvasScaler.referenceResolution;
            // Rescales pixels to canvas units by referenceResolution.x / Screen.width. With a 1920
            // reference on a 960-wide screen, the point is doubled.
            point = point * coefficient.x / Screen.width;
            rectTransform.anchoredPosition = point;
            // The cast drops the fraction, so 12.7 shows as 12.
            label.text = ((int)damage).ToString();
            SetTarget(target);
        }



        private void Start()
        {
            // The int overload of Random.Range excludes its upper bound, so State is 1, 2, 3 or 4.
            this.animator.SetInteger("State", UnityEngine.Random.Range(1, 5));
        }
        #endregion
    }
}
