/*
 * Tests FileLicenseService against the real licence file path from the stored settings. That file
 * is deleted before and after each test, so no licence carries over from one test to the next.
 * Licences are written by hand with a Signature element that the tests expect to fail
 * verification.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Portable.Licensing;
using Xunit;
using ZalroZa.Keypad.Services;

namespace ZalroZa.Keypad.Tests
{
    public class FileLicenseServiceTests : IDisposable
    {
        private const string LicenseId = "a35a0b6d-6f98-471c-aa3e-7642ed479659";
        /// <summary>
        /// Read once per instance, and xUnit creates a new instance for each test.
        /// </summary>
        private readonly string _licenseFilePath = new SettingsService().GetSettings().LicenseFilePath;
        private readonly ILicenseService _licenseService = new FileLicenseService(new SettingsService());

        public FileLicenseServiceTests()
        {
            File.Delete(_licenseFilePath);
        }

        public void Dispose()
        {
            File.Delete(_licenseFilePath);
        }

        private string StoreForgedLicense(DateTime expiration)
        {
            // Format "r" keeps only whole seconds, so tests that compare Expiration pass a date
            // with no time of day.
            var xml = "<License><Id>" + LicenseId + "</Id><Type>Standard</Type><Expiration>" + expiration.ToString("r") +
                "</Expiration><ProductFeatures><Feature name=\"BarcodeScanning\" /></ProductFeatures><Signature>MEUCIQDv</Signature></License>";
            Directory.CreateDirectory(Path.GetDirectoryName(_licenseFilePath));
            File.WriteAllText(_licenseFilePath, xml);
            return xml;
        }

        [Fact]
        public void WithNoLicenseFileTheKeyIsNotFound()
        {
            Assert.False(_licenseService.LicenseExists());
            Assert.Null(_licenseService.GetLicense());
            Assert.Equal("License key not found", _licenseService.ValidateLicense().Single().Message);
        }

        [Theory]
        [InlineData(30, 1)]
        [InlineData(-1, 2)]
        public void AForgedLicenseIsReadButFailsValidation(int daysToExpiry, int failureCount)
        {
            // Midnight UTC survives the "r" round trip exactly, so Assert.Equal on Expiration
            // holds.
            var expiration = DateTime.UtcNow.Date.AddDays(daysToExpiry);
            StoreForgedLicense(expiration);

            var license = _licenseService.GetLicense();

            Assert.True(_licenseService.LicenseExists());
            Assert.Equal(Guid.Parse(LicenseId), license.Id);
            Assert.Equal(LicenseType.Standard, license.Type);
            Assert.Equal(expiration, license.Expiration);
            // An expiry 30 days ahead fails only the signature check (1 failure); a day in the
            // past adds the expiry failure (2).
            Assert.Equal(failureCount, _licenseService.ValidateLicense().Count);
            Assert.Contains(_licenseService.ValidateLicense(), f => f.Message.Contains("signature"));
            // The feature is listed, but any validation failure turns it off.
            Assert.False(_licenseService.IsFeatureEnabled("BarcodeScanning"));
        }

        [Fact]
        public async Task RequestsToTheLicenseServerFailAndKeepTheStoredLicense()
        {
            var xml = StoreForgedLicense(DateTime.UtcNow.AddDays(30));

            Assert.False(await _licenseService.RefreshLicense(LicenseId));
            Assert.Null(await _licenseService.RequestTrialLicense("Test User", "test@example.com"));
            // DownloadLicense writes only after a successful parse, so both failed requests leave
            // the stored text unchanged.
            Assert.Equal(xml, File.ReadAllText(_licenseFilePath));
        }
    }
}
