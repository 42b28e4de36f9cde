/*
 * Tests that the settings view model reports which barcode symbologies are supported and keeps its
 * symbology list in step with the recognition method. The first test assigns two entries, both
 * with Enabled set to true, and expects the unsupported one to read back as disabled. The second
 * test expects a change made through a separate KeypadSettings instance to raise the view model's
 * change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xunit;
using ZalroZa.Keypad.Controls;
using ZalroZa.Keypad.Models;
using ZXing;

namespace ZalroZa.Keypad.Tests
{
    public class SettingsViewModelTests
    {
        [Fact]
        public void AnUnsupportedSymbologyIsReadBackUnsupportedAndDisabled()
        {
            var viewModel = new SettingsViewModel
            {
                BarcodeSymbologies = new ObservableCollection<BarcodeSymbolEnabled>
                {
                    new BarcodeSymbolEnabled { Id = (int)BarcodeFormat.QR_CODE, Enabled = true },
                    new BarcodeSymbolEnabled { Id = (int)BarcodeFormat.PHARMA_CODE, Enabled = true }
                }
            };

            var symbologies = viewModel.BarcodeSymbologies;

            Assert.True(symbologies[0].Supported && symbologies[0].Enabled);
            // PHARMA_CODE was set to Enabled true, so this checks that the getter clears Enabled
            // whenever Supported is false.
            Assert.False(symbologies[1].Supported || symbologies[1].Enabled);
        }

        [Fact]
        public void ChangingTheRecognitionMethodRefreshesTheSymbologies()
        {
            var viewModel = new SettingsViewModel();
            var changed = new List<string>();
            // Every raised property name is kept, so the check below passes even if other
            // properties change too.
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // The settings object here is a fresh one, not one held by the view model.
            new KeypadSettings().BarcodeRecognitionMethod = "ZXing";

            Assert.Contains(nameof(SettingsViewModel.BarcodeSymbologies), changed);
        }
    }
}
