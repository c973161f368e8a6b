/*
 * Usable scene object with name and transform; players use it by id, and it can be highlighted or
 * made non-interactable.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IInteractiveBehaviour : ISender
    {
        string Name { get; }
        Transform Transform { get; }
        bool Interactable { get; set; }

        void Use(int playerId);
        void SetHighlighted(bool value);
    }
}
