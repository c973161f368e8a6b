/*
 * Window that switches its GameObject on or off directly from the bool carried by
 * ShowWindowRequest, without going through Show.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class WindowCamera : Window
    {
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            if(message == Message.ShowWindowRequest)
            {
                gameObject.SetActive(parameters.Get<bool>(0));
            }
        }
    }
}
