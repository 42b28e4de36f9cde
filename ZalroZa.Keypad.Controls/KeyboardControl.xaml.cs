/*
 * Code-behind for an on-screen keypad that sends button presses as keystrokes through the key
 * service, reflects pending modifiers back onto the toggle buttons, and switches between
 * alphanumeric, numeric and function grids. The constructor checks licensing first. A missing
 * license opens a modal registration dialog, and failing or trial licenses open an activation
 * dialog; if these are not resolved, a PreviewMouseDown handler reopens the dialog on later
 * presses. Settings feed the view model and are read again after the settings dialog closes.
 * Barcode scanning either shows the camera scanner or signals a named system event for a hardware
 * scanner.
 */
using NLog;
using ZalroZa.Keypad.Controls;
using ZalroZa.Keypad.Models;
using ZalroZa.Keypad.Services;
using Portable.Licensing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WindowsInput.Native;

namespace ZalroZa.Keypad.Controls
{
    public partial class KeyboardControl : UserControl
    {
        /// <summary>
        /// Raised when the embedded settings control's PositionChanged event is relayed, and after
        /// the settings dialog changes KeyboardPosition.
        /// </summary>
        public event KeyboardControlPositionChangedHandler KeyboardControlPositionChange;
		private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private IKeyService _keyService;
        private ISettingsService _settings;
        private ILicenseService _licenseService;
        /// <summary>
        /// A named event, so any process that opens the same name shares it; it is set once per
        /// hardware scan request.
        /// </summary>
        private EventWaitHandle eventMDScanStartEvent;
        /// <summary>
        /// These handlers are kept in fields so that the same delegate instance can later be
        /// detached with -=. A new lambda would not match the one that was subscribed.
        /// </summary>
        private MouseButtonEventHandler _registrationClickHandler;
        private MouseButtonEventHandler _activationClickHandler;

        public KeyboardControl()
        {
            _licenseService = new FileLicenseService(new SettingsService());
            _keyService = new KeyService();
            _settings = new SettingsService();

            // Licensing runs before InitializeComponent, so the modal dialogs block construction
            // until they close.
            if (!_licenseService.LicenseExists())
            {
                ShowRegistrationWindow();
            }
            else
            {
                var license = _licenseService.GetLicense();
                var failures = _licenseService.ValidateLicense();
                var lockApp = false;

                // A trial license always shows the activation dialog, even with no failures; a
                // valid non-trial license skips it.
                if (failures.Any() || license.Type == LicenseType.Trial)
                {
                    var activationResult = ShowActivationWindow(license, failures);
                    // Ends true only when the dialog returned true; a null result counts as false.
                    lockApp = activationResult.HasValue && activationResult.Value;
                }

                // While failures remain and activation was not confirmed, every mouse press on the
                // keypad reopens the activation dialog. The handler is kept in a field so that a
                // successful activation in a reopened dialog detaches it.
                if (failures.Any() && !lockApp)
                {
                    _activationClickHandler = (e, f) =>
                    {
                        if (ShowActivationWindow(license, failures) == true)
                        {
                            this.PreviewMouseDown -= _activationClickHandler;
                        }
                    };
                    this.PreviewMouseDown += _activationClickHandler;
                }
            }

            // The view model and its Settings are both set before InitializeComponent, so markup
            // bindings find them as elements are created.
            var viewModel = new SettingsViewModel();
            DataContext = viewModel;
            viewModel.Settings = _settings.GetSettings();

            InitializeComponent();

            // Hide hardware scanner button if not licensed
            if (!_licenseService.IsFeatureEnabled("BarcodeScanning"))
            {
                ActionsGrid.Visibility = Visibility.Collapsed;
            }

            try
            {
                // Opens the event if it already exists, or else creates it unsignaled and
                // auto-reset, so each Set releases one waiter and then resets.
                eventMDScanStartEvent = EventWaitHandle.OpenExisting("MDScanStartEvent");
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                eventMDScanStartEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "MDScanStartEvent");
            }
        }

        private bool? ShowActivationWindow(License license, IList<Portable.Licensing.Validation.IValidationFailure> failures)
        {
            var window = new ActivationWindow(license, failures);
            window.Topmost = true;

            return window.ShowDialog();
        }

        private void ShowRegistrationWindow()
        {
            var registrationWindow = new RegistrationWindow();
            registrationWindow.Topmost = true;

            // Created once and reused, because the handler calls this method again and only the
            // same instance can be removed below.
            if (_registrationClickHandler == null)
            {
                _registrationClickHandler = (e, f) => ShowRegistrationWindow();
            }

            var result = registrationWindow.ShowDialog();
            // A cancelled or null result, a still-missing license, or any validation failure keeps
            // the reopen handler. Removing before adding keeps one subscription, even when this
            // method is re-entered from that handler.
            if (!result.HasValue || !result.Value || !_licenseService.LicenseExists() || _licenseService.ValidateLicense().Any())
            {
                this.PreviewMouseDown -= _registrationClickHandler;
                this.PreviewMouseDown += _registrationClickHandler;
            }
            else
            {
                // On success the handler is detached; removing a delegate that is not subscribed
                // has no effect.
                this.PreviewMouseDown -= _registrationClickHandler;
            }
        }

        private void KeyboardButton_Click(object sender, RoutedEventArgs e)
        {
            // The cast requires a Button sender; toggle keys go through
            // KeyboardToggleButton_Click, which does the same steps. For example, a key with
            // Content "A" and no CommandParameter sends "A".
            var button = (Button)sender;

            // Check if the button has a command parameter, if so then translate that command else just pass the text through
            var textToPass = button.CommandParameter != null ? button.CommandParameter.ToString() : button.Content.ToString();

            // Send keypress
            _keyService.SendKeys(textToPass);

            // Update shift and ctrl keys state
            UpdateControlKeyState();

            // Log key press
            logger.Trace("Keypad button pressed: {0}", textToPass);
        }

        private void KeyboardToggleButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (ToggleButton)sender;

            // Check if the button has a command parameter, if so then translate that command else just pass the text through
            var textToPass = button.CommandParameter != null ? button.CommandParameter.ToString() : button.Content.ToString();

            // Send keypress
            _keyService.SendKeys(textToPass);

            // Update shift and ctrl keys state
            UpdateControlKeyState();

            // Log key press
            logger.Trace("Keypad button pressed: {0}", textToPass);
        }

        /// <summary>
        /// Update the control key state on the keypad, this ensures ctrl and shift, etc are on correctly
        /// </summary>
        private void UpdateControlKeyState()
        {
            // Every toggle is re-derived from the key service's pending modifiers after each
            // press, not from its own click state; shift checks LSHIFT only.
            AlphaControlKeyButton.IsChecked = _keyService.GetPendingModifiers().Contains(VirtualKeyCode.CONTROL);

            AlphaAltKeyButton.IsChecked = _keyService.GetPendingModifiers().Contains(VirtualKeyCode.MENU);

            AlphaShiftKeyButton.IsChecked = _keyService.GetPendingModifiers().Contains(VirtualKeyCode.LSHIFT);

            // Caps reads the real OS toggle state. IsCapsEnabled is true if either toggle is
            // checked, so shift pending with caps off still gives true.
            AlphaCapsKeyButton.IsChecked = System.Windows.Input.Keyboard.IsKeyToggled(Key.CapsLock);

            ((SettingsViewModel)DataContext).IsCapsEnabled = AlphaShiftKeyButton.IsChecked.Value || AlphaCapsKeyButton.IsChecked.Value;
        }

        /// <summary>
        /// Activate the barcode scanner
        /// </summary>
        private async void BarcodeButton_Click(object sender, RoutedEventArgs e)
        {
            var settings = _settings.GetSettings();

            // Choose which action depending on user settings
            if (settings.BarcodeScanAction == "Camera Scan")
            {
                CameraProgress.Visibility = Visibility.Visible;

                // Awaiting yields to the dispatcher, so the progress indicator can render before
                // the scanner is shown.
                await Task.Delay(100);

                BarcodeScanner.Visibility = Visibility.Visible;

                CameraProgress.Visibility = Visibility.Collapsed;
            }
            else // Hardware
            {
                InternalScanIndicator.Visibility = Visibility.Visible;
                eventMDScanStartEvent.Set();
                logger.Trace("Hardware barcode scanner activated");
                // The indicator stays visible for BarcodeScanDelay seconds, for example 3 gives
                // three seconds, whether or not a scan has completed.
                await Task.Delay(TimeSpan.FromSeconds(settings.BarcodeScanDelay));

                InternalScanIndicator.Visibility = Visibility.Hidden;
            }
        }

        private void KeypadSettingsControl_PositionChanged(object sender, KeyboardPositionChangedEventArgs args)
        {
            KeyboardControlPositionChange(sender, args);
        }

        /// <summary>
        /// Show the settings window
        /// </summary>
        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            // A snapshot taken before the dialog, so the position can be compared after it closes.
            var originalSettings = _settings.GetSettings();

            // Stop video feed
            BarcodeScanner.StopScanning();

            var window = new SettingsWindow();
            window.Topmost = true;

            window.ShowDialog();

            // Refresh UI with latest settings
            var latestSettings = _settings.GetSettings();
            ((SettingsViewModel)DataContext).Settings = latestSettings;
            // Only a changed KeyboardPosition raises the event; other setting changes only refresh
            // the view model.
            if(latestSettings.KeyboardPosition != originalSettings.KeyboardPosition)
            {
                KeyboardControlPositionChange.Invoke(sender, new KeyboardPositionChangedEventArgs { Position = "" });
            }
        }

        /// <summary>
        /// Close the window for this user control
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the whole hosting window, not just this control.
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// If the user selects the function keypad area
        /// </summary>
        private void FunctionKeyButton_Click(object sender, RoutedEventArgs e)
        {
            // Each of the three mode handlers shows one grid and checks its toggle, then hides and
            // unchecks the other two. Hidden keeps their layout space, unlike Collapsed.
            NumericKeypadGrid.Visibility = Visibility.Hidden;
            NumericKeyButton.IsChecked = false;

            AlphaKeypadGrid.Visibility = Visibility.Hidden;
            AlphaKeyButton.IsChecked = false;

            FunctionKeypadGrid.Visibility = Visibility.Visible;
            FunctionKeyButton.IsChecked = true;
        }

        /// <summary>
        /// If the user selects the numeric keypad area
        /// </summary>
        private void NumericKeyButton_Click(object sender, RoutedEventArgs e)
        {
            NumericKeypadGrid.Visibility = Visibility.Visible;
            NumericKeyButton.IsChecked = true;

            AlphaKeypadGrid.Visibility = Visibility.Hidden;
            AlphaKeyButton.IsChecked = false;

            FunctionKeypadGrid.Visibility = Visibility.Hidden;
            FunctionKeyButton.IsChecked = false;
        }

        private void AlphaKeyButton_Click(object sender, RoutedEventArgs e)
        {
            NumericKeypadGrid.Visibility = Visibility.Hidden;
            NumericKeyButton.IsChecked = false;

            FunctionKeypadGrid.Visibility = Visibility.Hidden;
            FunctionKeyButton.IsChecked = false;

            AlphaKeypadGrid.Visibility = Visibility.Visible;
            AlphaKeyButton.IsChecked = true;
        }
    }
}
