/*
 * Event argument types and handler signatures for keypad output, scanner activation and keyboard
 * position changes.
 */
using System;

namespace ZalroZa.Keypad.Controls
{
    public class KeyboardControlEventArgs : EventArgs
    {
        public string charactersToSend;
        public bool activateScanner;
    }
    public class KeyboardPositionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Public fields, set by object initializer when KeyboardControl raises its position event.
        /// </summary>
        public string Position;
    }
    public delegate void KeyboardControlEventHandler(object sender, KeyboardControlEventArgs args);
    public delegate void KeyboardControlPositionChangedHandler(object sender, KeyboardPositionChangedEventArgs args);
}
