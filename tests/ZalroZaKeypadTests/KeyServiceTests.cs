/*
 * Captures Console.Out to see what KeyService sends, because the keyboard simulator writes each
 * call there as one line. Dispose restores the original writer so that later output prints
 * normally.
 */
using System;
using System.IO;
using WindowsInput.Native;
using Xunit;
using ZalroZa.Keypad.Services;

namespace ZalroZa.Keypad.Tests
{
    public class KeyServiceTests : IDisposable
    {
        private readonly TextWriter _standardOutput = Console.Out;
        private readonly StringWriter _sent = new StringWriter();
        private readonly KeyService _keyService = new KeyService();

        public KeyServiceTests()
        {
            Console.SetOut(_sent);
        }

        public void Dispose()
        {
            Console.SetOut(_standardOutput);
        }

        [Fact]
        public void APendingModifierGoesOutWithTheNextKey()
        {
            _keyService.SendKeys("LSHIFT");
            Assert.Contains(VirtualKeyCode.LSHIFT, _keyService.GetPendingModifiers());

            // A single letter becomes VK_A, and the pending Shift goes out with it as one modified
            // stroke.
            _keyService.SendKeys("a");

            Assert.Equal("ModifiedKeyStroke LSHIFT+VK_A", _sent.ToString().Trim());
            Assert.Empty(_keyService.GetPendingModifiers());
        }

        [Fact]
        public void AModifierPressedTwiceIsNoLongerPending()
        {
            _keyService.SendKeys("CONTROL");
            _keyService.SendKeys("CONTROL");

            Assert.Empty(_keyService.GetPendingModifiers());
            // Toggling Control off again sends nothing at all.
            Assert.Equal("", _sent.ToString());
        }

        [Theory]
        [InlineData("RETURN", "KeyPress RETURN")]
        [InlineData(".", "TextEntry .")]
        public void KeysAndTextAreSent(string keys, string sent)
        {
            // RETURN names a virtual key; "." maps to VK_., which is not one, so it is typed as
            // text.
            _keyService.SendKeys(keys);

            Assert.Equal(sent, _sent.ToString().Trim());
        }
    }
}
