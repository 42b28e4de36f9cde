/*
 * Declares a handler signature whose second argument is a KeyboardControl instance.
 */
namespace ZalroZa.Keypad.Controls
{
    public delegate void KeyboardControlScanDataHandler(object sender, KeyboardControl args);
}
