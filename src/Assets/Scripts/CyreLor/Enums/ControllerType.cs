namespace CyreLor
{
	/// <summary>
	/// Kinds of controlled body or vehicle; Human is the zero default.
	/// </summary>
	public enum ControllerType
	{
		Human, 
		Tank, 
		Car
	}
}
