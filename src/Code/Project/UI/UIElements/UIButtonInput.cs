/*
 * On-screen input button that reports press state to the Input instance instead of a single click.
 * Init attaches PointerDown and PointerUp entries to an EventTrigger. Each pointer change sends a
 * Button message with buttonKey and Down or Up, and Update sends Press every frame in between.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class UIButtonInput : UIButtonBase
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables

        [SerializeField]
        private ButtonKey buttonKey = ButtonKey.None;
        [SerializeField]
        private EventTrigger trigger;

        private bool pressed;
        #endregion
        protected override void Init()
        {
            base.Init();
            if (trigger == null)
            {
                trigger = this.gameObject.GetOrAdd<EventTrigger>();
            }
            // Pointer entries are wired only in play mode.
            if (Application.isPlaying)
            {
                EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
                pointerDownEntry.eventID = EventTriggerType.PointerDown;
                // The callbacks cast the event data to PointerEventData, the type that pointer
                // events carry.
                pointerDownEntry.callback.AddListener((data) => OnDown((PointerEventData)data));
                trigger.triggers.Add(pointerDownEntry);

                EventTrigger.Entry pointerUpEntry = new EventTrigger.Entry();
                pointerUpEntry.eventID = EventTriggerType.PointerUp;
                pointerUpEntry.callback.AddListener((data) => OnUp((PointerEventData)data));
                trigger.triggers.Add(pointerUpEntry);
            }
        }
        
        protected override void OnClick()
        {
            base.OnClick();
            
        }

        public void OnDown(PointerEventData data)
        {
        // Update checks this flag to repeat Press until OnUp clears it.
        pressed = true;
            ExtensionsBase.Event(StaticType.Input, Message.Button, buttonKey, ButtonMode.Down);
        }

        public void OnUp(PointerEventData data)
        {
            pressed = false;
            ExtensionsBase.Event(StaticType.Input, Message.Button, buttonKey, ButtonMode.Up);
        }

        private void Update()
        {
            if (pressed)
            {
                // Sent every frame while the button is held, so receivers see Down, then Press
                // each frame, then Up.
                ExtensionsBase.Event(StaticType.Input, Message.Button, buttonKey, ButtonMode.Press);
            }
        }
    }
}
