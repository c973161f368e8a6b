/*
 * A Window with no members of its own, so it behaves exactly like Window.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class WindowBase : Window
    {

    }
}
