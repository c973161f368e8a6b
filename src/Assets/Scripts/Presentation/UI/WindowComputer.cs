/*
 * Declares a Window subclass that adds no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class WindowComputer : Window
	{
	}
}
