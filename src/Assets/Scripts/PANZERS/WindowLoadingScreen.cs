/*
 * On ProfileLoaded it requests the Base page at once and then, through a static coroutine, the
 * Login page at the end of the frame, so the two requests arrive in that order.
 */
using CyreLor.UI;
using System.Collections;
using UnityEngine;

namespace CyreLor.PANZERS
{
    public class WindowLoadingScreen : Window
    {
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.ProfileLoaded)
            {
                Event(Message.RequestPage, Page.Base);
                StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(this, Wait());
            }
        }

        private IEnumerator Wait()
        {
            yield return new WaitForEndOfFrame();
            Event(Message.RequestPage, Page.Login);
        }
    }
}
