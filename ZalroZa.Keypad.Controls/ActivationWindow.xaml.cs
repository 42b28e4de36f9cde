/*
 * Shows the license state and lets the user activate a key. The constructor picks between a
 * failure view (reasons, refresh, no trial option) and an expiry countdown. Typing a full-length
 * key and pressing refresh both go through CheckUpdatedLicense, which closes the dialog with a
 * true result only when the refresh succeeds and validation reports no failures.
 */
using MahApps.Metro.Controls;
using ZalroZa.Keypad.Services;
using Portable.Licensing;
using Portable.Licensing.Validation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ZalroZa.Keypad.Controls
{
    /// <summary>
    /// Interaction logic for ActivationWindow.xaml
    /// </summary>
    public partial class ActivationWindow : MetroWindow
    {
        private ILicenseService _licenseService;
        private ISettingsService _settingsService;

        public ActivationWindow(License license, IList<IValidationFailure> failures)
        {
            InitializeComponent();

            _settingsService = new SettingsService();
            _licenseService = new FileLicenseService(_settingsService);

            // Any failure hides the continue-trial path, leaving refresh, purchase or key entry.
            if (failures.Any())
            {
                ContinueTrialButton.Visibility = Visibility.Hidden;
                ReasonText.Text = string.Join("\n", failures.Select(f => f.Message + " " + f.HowToResolve));
                ReasonText.Visibility = Visibility.Visible;
                LicenseNoticeText.Text = "License Failure!";
                RefreshButton.Visibility = Visibility.Visible;
            }
            else
            {
                // TimeSpan.Days truncates toward zero, so 2.9 days left shows as 2, and a past
                // expiration gives a negative count.
                LicenseNoticeText.Text = $"Your license expires in {(license.Expiration - DateTime.UtcNow).Days} days!";
            }
        }

        private void PurchaseButton_Click(object sender, RoutedEventArgs e)
        {
            // The endpoint is joined without a separator, so ApiEndpoint must already end with
            // whatever belongs before upgrade.
            Process.Start($"{_settingsService.GetSettings().ApiEndpoint}upgrade?licenseid=" + _licenseService.GetLicense().Id);
        }

        private async void LicenseKeyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every keystroke; CheckUpdatedLicense ignores the text until it has full key
            // length.
            await CheckUpdatedLicense(LicenseKeyTextBox.Text);
        }

        private async void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            await CheckUpdatedLicense(_licenseService.GetLicense().Id.ToString());
        }

        private async Task CheckUpdatedLicense(string licenseId)
        {
            // Only the length of this sample key is used: 36 characters, so a check starts only
            // when exactly 36 are entered.
            var licenseCodeLength = "a35a0b6d-6f98-471c-aa3e-7642ed479659".Length;
            if (licenseId.Length == licenseCodeLength)
            {
                ActivationProgressRing.IsActive = true;
                // Making the box read-only during the request stops further typing from starting
                // an overlapping check.
                LicenseKeyTextBox.IsReadOnly = true;

                var checkResult = await _licenseService.RefreshLicense(licenseId);

                var failures = _licenseService.ValidateLicense(null);

                if (checkResult && !failures.Any())
                {
                    DialogResult = true;
                    Close();
                }
                else if (!checkResult)
                {
                    // When the refresh fails, only the key error is shown and the reason text is
                    // left unchanged.
                    LicenseKeyError.Visibility = Visibility.Visible;
                }
                else
                {
                    ReasonText.Text = string.Join("\n", failures.Select(f => f.Message + " " + f.HowToResolve));
                    ReasonText.Visibility = Visibility.Visible;
                    LicenseNoticeText.Text = "License Failure!";
                }

                ActivationProgressRing.IsActive = false;
                LicenseKeyTextBox.IsReadOnly = false;
            }
        }

        private void ContinueTrialButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            Close();
        }
    }
}
