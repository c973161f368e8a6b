/*
 * Declares a Window subclass with no members of its own.
 */
using UnityEngine;

namespace CyreLor.UI
{
	public class WindowOrder : Window
	{
	}
}
