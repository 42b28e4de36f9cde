/*
 * Reads the licence file named in the settings, checks it for expiry and signature, and replaces
 * it with one downloaded from the licence server. The settings are read again on every call, so a
 * changed LicenseFilePath, public key or endpoint takes effect at once. IsFeatureEnabled builds on
 * GetLicense and ValidateLicense, and both download methods go through DownloadLicense, which
 * writes the file only after the response parses as a licence.
 */
using Portable.Licensing;
using Portable.Licensing.Validation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace ZalroZa.Keypad.Services
{
    /// <summary>
    /// Keeps the licence in the file at KeypadSettings.LicenseFilePath and fetches new ones from the
    /// licence server at KeypadSettings.ApiEndpoint.
    /// </summary>
    public class FileLicenseService : ILicenseService
    {
        private readonly ISettingsService _settingsService;

        public FileLicenseService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public bool LicenseExists()
        {
            // True only means the file exists; its content is not parsed or checked.
            return File.Exists(_settingsService.GetSettings().LicenseFilePath);
        }

        public License GetLicense()
        {
            var licenseFilePath = _settingsService.GetSettings().LicenseFilePath;
            // Loads without validating; callers that need a valid licence go through
            // ValidateLicense.
            return File.Exists(licenseFilePath) ? License.Load(File.ReadAllText(licenseFilePath)) : null;
        }

        public IList<IValidationFailure> ValidateLicense(License license = null)
        {
            var failures = new List<IValidationFailure>();
            license = license ?? GetLicense();

            if (license == null)
            {
                // RegistrationWindow tells a failed download by this exact message.
                failures.Add(new GeneralValidationFailure { Message = "License key not found", HowToResolve = "Start a trial or enter your license key." });
                // Returning here means a missing licence yields exactly one failure.
                return failures;
            }

            // Both checks below run, so an expired licence with a bad signature yields two
            // failures.
            if (license.Expiration < DateTime.UtcNow)
            {
                failures.Add(new GeneralValidationFailure { Message = "License expired.", HowToResolve = "Renew your license or enter a new license key." });
            }

            if (!license.VerifySignature(_settingsService.GetSettings().LicensePublicKey))
            {
                failures.Add(new GeneralValidationFailure { Message = "License signature is not valid.", HowToResolve = "Refresh your license or enter your license key again." });
            }

            return failures;
        }

        public bool IsFeatureEnabled(string feature)
        {
            var license = GetLicense();
            // Needs a licence with no validation failures that lists the feature; a licence that
            // lists BarcodeScanning but has expired gives false.
            return license != null && !ValidateLicense(license).Any() && license.ProductFeatures.Contains(feature);
        }

        public async Task<bool> RefreshLicense(string licenseId)
        {
            return await DownloadLicense("license?licenseid=" + Uri.EscapeDataString(licenseId)) != null;
        }

        public Task<License> RequestTrialLicense(string name, string email)
        {
            // Escaping keeps spaces and @ from breaking the query, e.g. "Test User" becomes
            // Test%20User.
            return DownloadLicense("trial?name=" + Uri.EscapeDataString(name) + "&email=" + Uri.EscapeDataString(email));
        }

        /// <summary>
        /// Asks the licence server for a licence and stores it; on any failure returns null and
        /// leaves the stored licence as it was.
        /// </summary>
        private async Task<License> DownloadLicense(string query)
        {
            var settings = _settingsService.GetSettings();
            try
            {
                string xml;
                using (var client = new WebClient())
                {
                    // The query is appended directly to ApiEndpoint, so any separator before it
                    // must be part of the setting.
                    xml = await client.DownloadStringTaskAsync(settings.ApiEndpoint + query);
                }

                // Parsed before writing, so a response that is not a licence throws here and the
                // old file stays.
                var license = License.Load(xml);
                // The folder may not exist yet on a first download.
                Directory.CreateDirectory(Path.GetDirectoryName(settings.LicenseFilePath));
                File.WriteAllText(settings.LicenseFilePath, xml);
                return license;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
