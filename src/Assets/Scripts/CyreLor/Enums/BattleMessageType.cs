/*
 * Kinds of battle feed message; None is zero and the default.
 */
namespace CyreLor
{
	public enum BattleMessageType
	{
		None,
		Connect,
		Disconnect,
		Kill,
		Death
	}
}
