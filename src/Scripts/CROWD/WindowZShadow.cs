/*
 * A window type that adds nothing to UI.Window.
 */
using CyreLor.UI;
using UnityEngine;

namespace CyreLor.CROWD
{
    public class WindowZShadow : UI.Window
    {

    }
}
