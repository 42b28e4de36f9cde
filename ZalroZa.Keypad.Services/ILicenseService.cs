using Portable.Licensing;
using Portable.Licensing.Validation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZalroZa.Keypad.Services
{
    /// <summary>
    /// Finds, validates and fetches the keypad licence.
    /// </summary>
    public interface ILicenseService
    {
        bool LicenseExists();

        License GetLicense();

        /// <summary>
        /// Validates the given licence, or the stored one when none is given.
        /// </summary>
        IList<IValidationFailure> ValidateLicense(License license = null);

        bool IsFeatureEnabled(string feature);

        Task<bool> RefreshLicense(string licenseId);

        Task<License> RequestTrialLicense(string name, string email);
    }
}
