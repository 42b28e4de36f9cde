/*
 * Fills a SettingsViewModel from the stored settings, the licence, the available cameras and the
 * supported symbologies, and binds it as the window's DataContext. On closing, the ticked
 * symbologies are copied back into the settings and the settings are saved.
 */
using AForge.Video.DirectShow;
using MahApps.Metro.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using ZalroZa.Keypad.Services;
using ZXing;

namespace ZalroZa.Keypad.Controls
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml: edits the stored settings and saves them on
    /// closing.
    /// </summary>
    public partial class SettingsWindow : MetroWindow
    {
        private readonly ISettingsService _settingsService = new SettingsService();
        private readonly SettingsViewModel _viewModel = new SettingsViewModel();

        public SettingsWindow()
        {
            InitializeComponent();

            var settings = _settingsService.GetSettings();
            var license = new FileLicenseService(_settingsService).GetLicense();
            // A missing list counts as empty, so with no stored choice no symbology is ticked.
            var enabledSymbologies = settings.BarcodeSymbologiesEnabled ?? new int[0];

            _viewModel.Settings = settings;
            _viewModel.KeyboardPositions = new[] { "Float", "Dock Top", "Dock Bottom" };
            // Keys are the stored values and values are the labels shown, e.g. a KeyButtonTextSize
            // of "28" shows as Medium.
            _viewModel.KeyTextSizes = new Dictionary<string, string> { { "20", "Small" }, { "28", "Medium" }, { "36", "Large" } };
            _viewModel.DecimalCharacters = new Dictionary<string, string> { { ".", "Point" }, { ",", "Comma" } };
            _viewModel.BarcodeScanActions = new[] { "Camera Scan", "Hardware Scan" };
            _viewModel.BarcodeRecognitionMethods = new[] { "ZXing" };
            _viewModel.CameraFrameRateOptions = new Dictionary<int, string> { { 5, "5 fps" }, { 15, "15 fps" }, { 30, "30 fps" } };
            // Keys are positions in the device list, the index that BarcodeScannerControl uses as
            // BarcodeCameraIndex.
            _viewModel.Cameras = new FilterInfoCollection(FilterCategory.VideoInputDevice).Select((camera, index) => new { camera, index }).ToDictionary(c => c.index, c => c.camera.Name);
            _viewModel.LicenseDescription = license == null ? "No license" : $"{license.Type} license, expires {license.Expiration:d}";
            // One entry per supported ZXing format, named by its BarcodeFormat and ticked when its
            // id is in the stored list.
            _viewModel.BarcodeSymbologies = new ObservableCollection<BarcodeSymbolEnabled>(new ZXingBarcodeRecognitionService().GetSupportedSymbologies()
                .Select(id => new BarcodeSymbolEnabled { Id = id, Name = ((BarcodeFormat)id).ToString(), Enabled = enabledSymbologies.Contains(id) }));

            DataContext = _viewModel;
            // Set once here; it does not follow later changes to the view model.
            BarcodeSettingsPanel.Visibility = _viewModel.IsBarcodeScanningEnabled ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SettingsWindow_Closing(object sender, CancelEventArgs e)
        {
            // If nothing is ticked, an empty array is saved, and Recognize then searches all
            // supported formats.
            _viewModel.Settings.BarcodeSymbologiesEnabled = _viewModel.BarcodeSymbologies.Where(s => s.Enabled).Select(s => s.Id).ToArray();
            _settingsService.SaveSettings(_viewModel.Settings);
        }
    }
}
