using System;
using System.Windows;
using ZalroZa.Keypad.Controls;
using ZalroZa.Keypad.Services;

namespace KeypadHost
{
    /// <summary>
    /// An example window that hosts the keypad and places itself where the settings say.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // The keypad may show its licence dialogs while it is created; closing them must not
            // end the application.
            var application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            var keyboard = new KeyboardControl();
            var window = new Window { Title = "Keypad", Content = keyboard, SizeToContent = SizeToContent.WidthAndHeight };
            keyboard.KeyboardControlPositionChange += (sender, args) => PlaceWindow(window);

            application.MainWindow = window;
            application.ShutdownMode = ShutdownMode.OnMainWindowClose;
            application.Run(window);
        }

        /// <summary>
        /// "Dock Top" and "Dock Bottom" put the window at full width at that edge of the work area;
        /// "Float" leaves it where it is.
        /// </summary>
        private static void PlaceWindow(Window window)
        {
            var position = new SettingsService().GetSettings().KeyboardPosition;
            if (position != "Dock Top" && position != "Dock Bottom")
            {
                return;
            }

            var workArea = SystemParameters.WorkArea;
            window.Left = workArea.Left;
            window.Width = workArea.Width;
            window.Top = position == "Dock Top" ? workArea.Top : workArea.Bottom - window.ActualHeight;
        }
    }
}
