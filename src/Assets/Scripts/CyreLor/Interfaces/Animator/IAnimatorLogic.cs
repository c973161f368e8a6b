/*
 * Per-rig animation driver: gameplay calls it to play hits, jumps, death, respawn, crouch, reload,
 * shooting, grenades and climbing, and feeds it an aim point and movement. Init is given either an
 * animator system with extra arguments or a PController.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IAnimatorLogic
    {
        void Hit();
        void Jump(int jumpState);
        void Death();
        void Respawn();
        void Crouch(bool value);
        void Reload(bool value);
        void SetWeapon(int weapon);
        void State(int state);
        void Shoot(int state);
        void Grenade(int state);
        void Climb(bool enable, float direction);
        void Aim(Vector3 point);
        void Move(Vector3 direction, float speed);
        void Init(AnimatorSystemBase animatorSystemBase, params object[] parameters);
        void Init(PController pController);
    }
}
