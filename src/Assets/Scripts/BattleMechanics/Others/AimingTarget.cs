/*
 * Registers its object with the aimer container on Start and removes it on destroy, then fires
 * OnDestroyEvent so listeners learn the target is gone.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class AimingTarget : MonoBehaviour, IAimingTarget
    {
        public Action OnDestroyEvent { get; set; }
        public Transform Transform { get ; private set; }

        // Start is called before the first frame update
        void Start()
        {
            this.Transform = this.transform;
            ExtensionsBase.Instance<IAimer>(StaticType.AutoAimerContainer).AddTarget(this);
        }

        private void OnDestroy()
        {
            // Removal is skipped when no container exists, but the event still fires.
            if (ExtensionsBase.Exists(StaticType.AutoAimerContainer))
            {
                ExtensionsBase.Instance<IAimer>(StaticType.AutoAimerContainer).RemoveTarget(this);
            }
            this.Send();
        }

        public void Send()
        {
            this.OnDestroyEvent?.Invoke();
        }
    }
}
