/*
 * Holds one serializable IK goal with its target Transform and writes it to an Animator during the
 * IK pass. Enable sets full position and rotation weight toward the target only when both the
 * controller's flag and the element's own Active flag are true, and zero weight otherwise.
 */
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class IKElement : IIKElement
    {
        [SerializeField]
        private string name = "";
        [SerializeField]
        private AvatarIKGoal goal = AvatarIKGoal.RightHand;
        [SerializeField]
        private bool active = true;
        [SerializeField]
        private IKType type = IKType.ThirdPerson;
        [SerializeField]
        private Transform targetPosition;

        public IKType Type
        {
            get
            {
                return type;
            }
        }

        public bool Active
        {
            get
            {
                return active;
            }

            set
            {
                active = value;
            }
        }

        public AvatarIKGoal Goal
        {
            get
            {
                return goal;
            }
        }

        public Transform TargetPosition
        {
            get
            {
                return targetPosition;
            }
        }

        public void Enable(Animator animator, bool value)
        {
            // Without a target the element writes nothing, not even zero weights.
            if(targetPosition == null)
            {
                return;
            }

            if (value && Active)
            {
                // Weight 1 makes the goal reach the target fully, with no blend toward the
                // animated pose.
                animator.SetIKPositionWeight(Goal, 1f);
                animator.SetIKRotationWeight(Goal, 1f);

                animator.SetIKPosition(Goal, targetPosition.position);
                animator.SetIKRotation(Goal, targetPosition.rotation);
            }
            else
            {
                animator.SetIKPositionWeight(Goal, 0f);
                animator.SetIKRotationWeight(Goal, 0f);
            }
        }
    }
}
