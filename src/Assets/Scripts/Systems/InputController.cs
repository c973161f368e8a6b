/*
 * Each frame, turns the configured key bindings into Button messages with Down, Press or Up modes,
 * and samples every named input axis into Axis messages; both kinds go out through Event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The player's keys and axes as messages: Button(ButtonKey, ButtonMode) and Axis(Axis, value, all axes by Axis)
    /// </summary>
    public class InputController : StaticBehaviour
    {
        [Serializable]
        private class KeyBinding
        {
            public KeyCode key = KeyCode.None;
            public ButtonKey button = ButtonKey.None;
        }

        [SerializeField] private KeyBinding[] buttons = new KeyBinding[0];
        [SerializeField] private string[] axes = new string[0];

        public override StaticType StaticType => StaticType.Input;

        private void Update()
        {
            foreach (KeyBinding binding in buttons)
            {
                // Down and Press exclude each other, so the first frame of a press sends only
                // Down. Up is checked on its own and can follow in the same frame.
                if (Input.GetKeyDown(binding.key))
                    Event(Message.Button, binding.button, ButtonMode.Down);
                else if (Input.GetKey(binding.key))
                    Event(Message.Button, binding.button, ButtonMode.Press);

                if (Input.GetKeyUp(binding.key))
                    Event(Message.Button, binding.button, ButtonMode.Up);
            }

            if (axes.Length == 0)
                return;

            // Every axis is read before any event goes out, so each receiver gets the whole set
            // for the same frame through the shared dictionary.
            Dictionary<int, float> values = new Dictionary<int, float>();
            for (int i = 0; i < axes.Length; i++)
                values[i] = Input.GetAxis(axes[i]);

            // The position in the axes array is the Axis value: the name at index 0 is sent as
            // (Axis)0, the next as (Axis)1, and so on.
            for (int i = 0; i < axes.Length; i++)
                Event(Message.Axis, (Axis)i, values[i], values);
        }
    }
}
