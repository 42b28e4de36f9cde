using System;
using System.Collections.Generic;
using System.Linq;
using WindowsInput;
using WindowsInput.Native;

namespace ZalroZa.Keypad.Services
{
    /// <summary>
    /// Sends keys through InputSimulator; Ctrl, Alt and Shift are held back until the next key.
    /// </summary>
    public class KeyService : IKeyService
    {
        private static readonly VirtualKeyCode[] Modifiers = { VirtualKeyCode.CONTROL, VirtualKeyCode.MENU, VirtualKeyCode.LSHIFT };

        private readonly InputSimulator _inputSimulator = new InputSimulator();
        private readonly List<VirtualKeyCode> _pendingModifiers = new List<VirtualKeyCode>();

        /// <summary>
        /// A virtual-key name is sent as that key, a single letter or digit as its virtual key and
        /// any other text as text entry. A modifier toggles in the pending set and goes out with
        /// the next key.
        /// </summary>
        public void SendKeys(string keys)
        {
            var keyName = keys.Length == 1 ? "VK_" + keys.ToUpperInvariant() : keys;
            if (!Enum.IsDefined(typeof(VirtualKeyCode), keyName))
            {
                _inputSimulator.Keyboard.TextEntry(keys);
                return;
            }

            var key = (VirtualKeyCode)Enum.Parse(typeof(VirtualKeyCode), keyName);
            if (Modifiers.Contains(key))
            {
                if (!_pendingModifiers.Remove(key))
                {
                    _pendingModifiers.Add(key);
                }
            }
            else if (_pendingModifiers.Any())
            {
                _inputSimulator.Keyboard.ModifiedKeyStroke(_pendingModifiers, key);
                _pendingModifiers.Clear();
            }
            else
            {
                _inputSimulator.Keyboard.KeyPress(key);
            }
        }

        public IEnumerable<VirtualKeyCode> GetPendingModifiers()
        {
            return _pendingModifiers;
        }
    }
}
