/*
 * A set of shop entities with an icon name and a colour.
 */
using UnityEngine;

namespace CyreLor
{
    public interface ICloakSet : ISender
    {
        ShopEntity[] ElementsSet { get; set; }
        string SetsIcon { get; }
        Color SetsColor { get; }
    }
}
