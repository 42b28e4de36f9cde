/*
 * Declares a handler signature for scanner activation that reuses KeyboardControlEventArgs.
 */
namespace ZalroZa.Keypad.Controls
{
    public delegate void KeyboardHardwareScannerActivate(object sender, KeyboardControlEventArgs args);
    
}
