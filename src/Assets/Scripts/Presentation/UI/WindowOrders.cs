/*
 * Declares a Window subclass that only inherits Window's behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI {
	public class WindowOrders : Window {
	}
}
