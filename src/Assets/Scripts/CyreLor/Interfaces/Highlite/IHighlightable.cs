/*
 * Highlight target with label, pivot and team; On takes a colour, Off clears it, and IsOn reports
 * the state.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IHighlightable
    {
        string Label { get; }
        Transform Pivot { get; }
        int Team { get; }
        bool IsOn { get; }

        void On(Color color);
        void Off();
    }
}
