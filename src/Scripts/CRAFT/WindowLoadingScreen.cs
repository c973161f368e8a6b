/*
 * Sends the UI straight to the base page once the profile has loaded.
 */
using CyreLor.UI;

namespace CyreLor.CRAFT
{
    public class WindowLoadingScreen : UI.Window
    {
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if (message == Message.ProfileLoaded)
            {
                Event(Message.RequestPage, Page.Base);
            }
        }
    }
}
