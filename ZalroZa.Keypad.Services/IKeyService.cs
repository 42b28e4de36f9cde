using System.Collections.Generic;
using WindowsInput.Native;

namespace ZalroZa.Keypad.Services
{
    /// <summary>
    /// Sends the keypad's keys to the system as keystrokes.
    /// </summary>
    public interface IKeyService
    {
        void SendKeys(string keys);

        IEnumerable<VirtualKeyCode> GetPendingModifiers();
    }
}
