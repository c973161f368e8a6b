/*
 * Ad contract: check a placement's availability, and show it with an optional bool callback.
 */
using System;

namespace CyreLor
{
    public interface IADS : IStatic
    {
        bool AdAvailable(string placementId);

        void ShowAds(string placementId, Action<bool> action = null);
    }
}
