/*
 * Drives first-run registration: an intro panel offers purchase or a trial, and the trial path
 * swaps in a name and email form. A valid form requests a trial license and validates it, closing
 * the dialog with a true result on success or showing a download or generation failure message.
 * Separately, entering a full-length key refreshes and validates that license, closing on success
 * or listing the failures inline.
 */
using MahApps.Metro.Controls;
using ZalroZa.Keypad.Services;
using Newtonsoft.Json;
using Portable.Licensing;
using Portable.Licensing.Validation;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace ZalroZa.Keypad.Controls
{
    /// <summary>
    /// Interaction logic for RegistrationWindow.xaml
    /// </summary>
    public partial class RegistrationWindow : MetroWindow
    {
        private ISettingsService _settingsService;
        private ILicenseService _licenseService;

        public RegistrationWindow()
        {
            InitializeComponent();

            _settingsService = new SettingsService();
            _licenseService = new FileLicenseService(_settingsService);
        }

        private void TrialButton_Click(object sender, RoutedEventArgs e)
        {
            IntroStackPanel.Visibility = Visibility.Hidden;
            RegistrationStackPanel.Visibility = Visibility.Visible;
        }

        private void PurchaseButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start($"{_settingsService.GetSettings().ApiEndpoint}purchase");
        }

        private async void ActivateTrialButton_Click(object sender, RoutedEventArgs e)
        {
            // After an invalid submit, the text boxes revalidate as the user types, so the error
            // clears once both fields pass.
            var registrationSuccess = ValidateRegistration();

            if (!registrationSuccess)
            {
                NameTextBox.TextChanged += RegistrationTextBox_TextChanged;
                EmailTextBox.TextChanged += RegistrationTextBox_TextChanged;
                return;
            }

            var button = (Button)sender;
            // The button stays disabled until the request and validation finish, blocking a second
            // trial request from repeated clicks.
            button.IsEnabled = false;

            var license = await _licenseService.RequestTrialLicense(NameTextBox.Text, EmailTextBox.Text);
            var failures = _licenseService.ValidateLicense(license);

            if (!failures.Any())
            {
                DialogResult = true;
                Close();
            }
            else
            {
                // Only the first failure's message is checked: the exact text License key not
                // found counts as a download failure, and anything else as a refused trial.
                if (failures.First().Message == "License key not found")
                {
                    ShowLicenseDownloadFailureMessage();
                }
                else
                {
                    ShowLicenseValidationFailureMessage();
                }
            }

            button.IsEnabled = true;
        }

        private void RegistrationTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateRegistration();
        }

        private bool ValidateRegistration()
        {
            // The name needs at least one non-whitespace character, and the email must pass
            // IsValidEmail.
            var registrationSuccess = !string.IsNullOrWhiteSpace(NameTextBox.Text) && IsValidEmail(EmailTextBox.Text);

            // Collapsed rather than Hidden frees the error text's layout space when the form is
            // valid.
            RegistrationErrorText.Visibility = registrationSuccess ? Visibility.Collapsed : Visibility.Visible;

            return registrationSuccess;
        }

        private bool IsValidEmail(string email)
        {
            var regex = new Regex("^[\\w-\\.]+@([\\w-]+\\.)+[\\w-]{2,4}$");
            return regex.IsMatch(email);
        }

        private async void LicenseKeyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the sample key's length of 36 characters is used; any other length shows the
            // format error.
            var licenseCodeLength = "a35a0b6d-6f98-471c-aa3e-7642ed479659".Length;
            if (LicenseKeyTextBox.Text.Length == licenseCodeLength)
            {
                ActivationProgressRing.IsActive = true;
                LicenseKeyTextBox.IsReadOnly = true;

                // A false refresh result is reported with the same download message used when a
                // trial key is not found.
                if (await _licenseService.RefreshLicense(LicenseKeyTextBox.Text))
                {
                    var failures = _licenseService.ValidateLicense(null);

                    if (!failures.Any())
                    {
                        DialogResult = true;
                        Close();
                    }
                    else
                    {
                        // All failure messages are joined with commas into the inline error.
                        LicenseKeyError.Text = string.Join(", ", failures.Select(f => f.Message));
                        LicenseKeyError.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    ShowLicenseDownloadFailureMessage();
                }
            }
            else
            {
                LicenseKeyError.Text = "Invalid license key format";
                LicenseKeyError.Visibility = Visibility;
            }

            // Runs after every branch, including after Close, so the ring and text box are
            // restored.
            ActivationProgressRing.IsActive = false;
            LicenseKeyTextBox.IsReadOnly = false;
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            IntroStackPanel.Visibility = Visibility.Visible;
            RegistrationStackPanel.Visibility = Visibility.Hidden;
        }

        private void ShowLicenseDownloadFailureMessage()
        {
            MessageBox.Show("We're sorry, your license could not be retrieved at this time. \n\nThis is typically a problem connecting to our server. Please check your internet connection and try again.", "License Download Failed");
        }

        private void ShowLicenseValidationFailureMessage()
        {
            MessageBox.Show("We're sorry, we were unable to generate a trial license. \n\nIt appears that a trial license has already been created for this email address. Please contact support to arrange additional trials.", "License Generation Failed");
        }
    }
}
