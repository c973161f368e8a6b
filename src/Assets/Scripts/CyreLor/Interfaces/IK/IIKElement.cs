/*
 * IK element for one avatar goal that is enabled or disabled on an Animator.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IIKElement
    {
        bool Active { get; set; }
        AvatarIKGoal Goal { get; }
        IKType Type { get; }

        void Enable(Animator animator, bool value);
    }
}
