using ZalroZa.Keypad.Models;

namespace ZalroZa.Keypad.Services
{
    /// <summary>
    /// Reads and stores the user's keypad settings.
    /// </summary>
    public interface ISettingsService
    {
        KeypadSettings GetSettings();

        void SaveSettings(KeypadSettings settings);
    }
}
