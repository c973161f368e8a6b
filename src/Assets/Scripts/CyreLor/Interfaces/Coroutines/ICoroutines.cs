/*
 * Runs and stops coroutines keyed by a sender object.
 */
using System.Collections;

namespace CyreLor
{
    public interface ICoroutines : IStatic
    {
        void StopStaticCoroutine(object sender);
        void StartStaticCoroutine(object sender, IEnumerator method);
    }
}
