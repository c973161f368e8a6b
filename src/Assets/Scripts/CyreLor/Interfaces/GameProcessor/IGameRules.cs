/*
 * Exposes the teams of a game keyed by integer id.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public interface IGameRules : IStatic
    {
        Dictionary<int, TeamNet> Teams { get; }
    }
}
