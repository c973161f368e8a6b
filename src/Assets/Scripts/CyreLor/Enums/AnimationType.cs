/*
 * Kinds of animation event; None is zero and so the default value.
 */
namespace CyreLor
{
    public enum AnimationType
	{
        None,
		Move,
		Aiming,		
		Reload,
		Crouch,
		Attack,        
        Grenade,
        Death,
        Hit,
        Jump,
        Respawn,
        State,
        Shoot,
        Climb
    }
}
