/*
 * Leaves the loading screen once the profile has loaded. It requests the base page at once, then
 * uses a coroutine started through the shared coroutine service to request the login page at the
 * end of that frame, so the login page comes last.
 */
using CyreLor.UI;
using System.Collections;
using UnityEngine;

namespace CyreLor.SNIPERDUEL
{
    public class WindowLoadingScreen : UI.Window
    {
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.ProfileLoaded)
            {
                Event(Message.RequestPage, Page.Base);
                ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, Wait());
            }
        }

        /// <summary>
        /// Waits for the end of the current frame so the base page request goes first and the login
        /// request follows.
        /// </summary>
        private IEnumerator Wait()
        {
            yield return new WaitForEndOfFrame();
            Event(Message.RequestPage, Page.Login);
        }
    }
}
