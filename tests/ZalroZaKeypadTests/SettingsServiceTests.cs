/*
 * Checks that SettingsService round-trips settings through its JSON file and returns defaults when
 * the file is missing. Test parallelization is turned off for the whole assembly because the tests
 * share files on disk, including the settings file that the licence tests read.
 */
using System;
using System.IO;
using Xunit;
using ZalroZa.Keypad.Services;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalroZa.Keypad.Tests
{
    public class SettingsServiceTests : IDisposable
    {
        /// <summary>
        /// Must match SettingsService's own path, which is private.
        /// </summary>
        private static readonly string SettingsFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ZalroZa\xKeyPad\settings.json");

        public SettingsServiceTests()
        {
            File.Delete(SettingsFilePath);
        }

        public void Dispose()
        {
            File.Delete(SettingsFilePath);
        }

        [Fact]
        public void SavedSettingsAreReadBackByANewService()
        {
            // Each call reads the file again, so the read below sees only what was saved.
            var settings = new SettingsService().GetSettings();
            settings.KeyboardPosition = "Dock Bottom";
            settings.BarcodeSymbologiesEnabled = new[] { 16, 2048 };
            new SettingsService().SaveSettings(settings);

            var read = new SettingsService().GetSettings();

            Assert.Equal("Dock Bottom", read.KeyboardPosition);
            Assert.Equal(new[] { 16, 2048 }, read.BarcodeSymbologiesEnabled);
            // The saved JSON must not include ApiEndpoint.
            Assert.DoesNotContain("ApiEndpoint", File.ReadAllText(SettingsFilePath));
        }

        [Fact]
        public void WithNoFileTheDefaultsComeBackAsFreshInstances()
        {
            var service = new SettingsService();

            var settings = service.GetSettings();

            Assert.Equal("28", settings.KeyButtonTextSize);
            Assert.Equal(15, settings.BarcodeCameraFrameRate);
            // A new instance per call, so changing one caller's settings does not affect
            // another's.
            Assert.NotSame(settings, service.GetSettings());
        }
    }
}
