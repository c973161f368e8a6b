/*
 * Three animation stances; Normal is zero, so it is the default.
 */
namespace CyreLor
{
	public enum AnimationState
	{
		Normal,
		Guard,
		Aiming
	}
}
