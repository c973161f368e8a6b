/*
 * Declares the FrontState enum, whose single value is Hide.
 */
namespace CyreLor
{
	public enum FrontState
	{
		Hide
	}
}
