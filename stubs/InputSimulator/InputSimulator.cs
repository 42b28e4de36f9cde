// Stand-in for the InputSimulator package, which is not served here: instead of sending input to
// Windows, each call writes one line to standard output telling what a real keyboard would receive.
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsInput.Native;

namespace WindowsInput
{
    public class InputSimulator
    {
        public KeyboardSimulator Keyboard { get; } = new KeyboardSimulator();
    }

    public class KeyboardSimulator
    {
        public void KeyPress(VirtualKeyCode keyCode)
        {
            Console.WriteLine("KeyPress {0}", keyCode);
        }

        public void ModifiedKeyStroke(IEnumerable<VirtualKeyCode> modifierKeyCodes, VirtualKeyCode keyCode)
        {
            Console.WriteLine("ModifiedKeyStroke {0}+{1}", string.Join("+", modifierKeyCodes.Select(k => k.ToString())), keyCode);
        }

        public void TextEntry(string text)
        {
            Console.WriteLine("TextEntry {0}", text);
        }
    }
}

namespace WindowsInput.Native
{
    /// <summary>
    /// The Windows virtual-key codes of the keys the keypad sends.
    /// </summary>
    public enum VirtualKeyCode
    {
        BACK = 0x08,
        RETURN = 0x0D,
        CONTROL = 0x11,
        MENU = 0x12,
        CAPITAL = 0x14,
        SPACE = 0x20,
        LEFT = 0x25,
        UP = 0x26,
        RIGHT = 0x27,
        DOWN = 0x28,
        VK_0 = 0x30, VK_1, VK_2, VK_3, VK_4, VK_5, VK_6, VK_7, VK_8, VK_9,
        VK_A = 0x41, VK_B, VK_C, VK_D, VK_E, VK_F, VK_G, VK_H, VK_I, VK_J, VK_K, VK_L, VK_M,
        VK_N, VK_O, VK_P, VK_Q, VK_R, VK_S, VK_T, VK_U, VK_V, VK_W, VK_X, VK_Y, VK_Z,
        F1 = 0x70, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LSHIFT = 0xA0
    }
}
