using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ZalroZa.Keypad.Models;
using ZalroZa.Keypad.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZalroZa.Keypad.Controls
{
    /// <summary>
    /// View model for settings views
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        private readonly bool _isBarcodeScanningEnabled;

        private KeypadSettings _settings;
        private ObservableCollection<BarcodeSymbolEnabled> _barcodeSymbologies = new ObservableCollection<BarcodeSymbolEnabled>();
        private bool _isCapsEnabled;
        private Dictionary<string, string> _keyTextSizes;
        private string[] _keyboardPositions;
        private string[] _barcodeScanActions;
        private string[] _barcodeRecognitionMethods;
        private Dictionary<string, string> _decimalCharacters;
        private string _licenseDescription;
        private Dictionary<int, string> _cameras;
        private Dictionary<int, string> _cameraFrameRates;
        /// <summary>
        /// The only option set with defaults; keys are seconds and values are display text, for
        /// example 30 maps to "30 seconds".
        /// </summary>
        private Dictionary<int, string> _cameraIdleTimeouts = new Dictionary<int, string>() { { 15, "15 seconds" }, { 30, "30 seconds" }, { 60, "60 seconds" } };

        /// <summary>
        /// Creates a view model of settings
        /// </summary>
        public SettingsViewModel()
        {
            // Ensures symbologies are displayed after initialization in case the barcode recognition method is changed on the settings page
            Messenger.Default.Register<BarcodeRecognitionMethodChangedMessage>(this, action =>
            {
                // Raising the change re-runs the BarcodeSymbologies getter, which recomputes
                // Supported for the newly chosen method.
                RaisePropertyChanged(nameof(BarcodeSymbologies));
            });

            // Read once at construction, so a license change while this view model exists is not
            // reflected.
            _isBarcodeScanningEnabled = new FileLicenseService(new SettingsService()).IsFeatureEnabled("BarcodeScanning");
        }

        /// <summary>
        /// Currently active keypad settings
        /// </summary>
        public KeypadSettings Settings
        {
            get
            {
                return _settings;
            }

            set
            {
                Set(() => Settings, ref _settings, value);
            }
        }

        /// <summary>
        /// Barcode symbols collection
        /// </summary>
        public ObservableCollection<BarcodeSymbolEnabled> BarcodeSymbologies
        {
            get
            {
                // A new ZXing service is created on every read, and GetSupportedSymbologies is
                // called once per item.
                IBarcodeRecognitionService barcodeService = new ZXingBarcodeRecognitionService();

                // Supported is recomputed on every read. An unsupported symbology is also forced
                // to Enabled = false, so reading this property can change what is saved.
                // Re-enabling it later requires the user to turn it back on.
                foreach (var symbology in _barcodeSymbologies)
                {
                    if (barcodeService.GetSupportedSymbologies().Contains(symbology.Id))
                    {
                        symbology.Supported = true;
                    }
                    else
                    {
                        symbology.Supported = false;
                        symbology.Enabled = false;
                    }
                }

                // Returns the same instance that was mutated, so the UI sees changes through the
                // items' own property notifications.
                return _barcodeSymbologies;
            }

            set
            {
                // Assigning a new collection does not recompute Supported until the getter is read
                // again.
                Set(() => BarcodeSymbologies, ref _barcodeSymbologies, value);
            }
        }

        /// <summary>
        /// Read-only and fixed for the view model's lifetime, so no change notification is raised.
        /// </summary>
        public bool IsBarcodeScanningEnabled
        {
            get
            {
                return _isBarcodeScanningEnabled;
            }
        }

        /// <summary>
        /// Whether caps option is displayed
        /// </summary>
        public bool IsCapsEnabled
        {
            get
            {
                return _isCapsEnabled;
            }

            set
            {
                Set(() => IsCapsEnabled, ref _isCapsEnabled, value);
            }
        }

        /// <summary>
        /// Key font sizes
        /// </summary>
        public Dictionary<string, string> KeyTextSizes
        {
            get
            {
                return _keyTextSizes;
            }

            set
            {
                Set(() => KeyTextSizes, ref _keyTextSizes, value);
            }
        }

        /// <summary>
        /// Keyboard position options
        /// </summary>
        public string[] KeyboardPositions
        {
            get
            {
                return _keyboardPositions;
            }

            set
            {
                Set(() => KeyboardPositions, ref _keyboardPositions, value);
            }
        }

        /// <summary>
        /// Barcode action options
        /// </summary>
        public string[] BarcodeScanActions
        {
            get
            {
                return _barcodeScanActions;
            }

            set
            {
                Set(() => BarcodeScanActions, ref _barcodeScanActions, value);
            }
        }

        /// <summary>
        /// Barcode recognition options
        /// </summary>
        public string[] BarcodeRecognitionMethods
        {
            get
            {
                return _barcodeRecognitionMethods;
            }

            set
            {
                Set(() => BarcodeRecognitionMethods, ref _barcodeRecognitionMethods, value);
            }
        }

        /// <summary>
        /// Decimal character options
        /// </summary>
        public Dictionary<string, string> DecimalCharacters
        {
            get
            {
                return _decimalCharacters;
            }

            set
            {
                Set(() => DecimalCharacters, ref _decimalCharacters, value);
            }
        }

        /// <summary>
        /// Display string for license
        /// </summary>
        public string LicenseDescription
        {
            get
            {
                return _licenseDescription;
            }

            set
            {
                Set(() => LicenseDescription, ref _licenseDescription, value);
            }
        }

        /// <summary>
        /// Available cameras as a dictionary of device ids to device names
        /// </summary>
        public Dictionary<int, string> Cameras
        {
            get
            {
                return _cameras;
            }

            set
            {
                Set(() => Cameras, ref _cameras, value);
            }
        }

        /// <summary>
        /// Available camera frame rate options as a dictionary of fps (integer) to display string
        /// </summary>
        public Dictionary<int, string> CameraFrameRateOptions
        {
            get
            {
                return _cameraFrameRates;
            }

            set
            {
                Set(() => CameraFrameRateOptions, ref _cameraFrameRates, value);
            }
        }

        /// <summary>
        /// Available camera idle timeout options as a dictionary of seconds (integer) to display string
        /// </summary>
        public Dictionary<int, string> CameraIdleTimeouts
        {
            get
            {
                return _cameraIdleTimeouts;
            }

            set
            {
                Set(() => CameraIdleTimeouts, ref _cameraIdleTimeouts, value);
            }
        }
    }

    /// <summary>
    /// ViewModel for backend properties of barcodes
    /// </summary>
    public class BarcodeSymbolEnabled : ObservableObject
    {
        /// <summary>
        /// Id is compared against the recognition service's supported symbology ids, so it must use
        /// that service's numbering.
        /// </summary>
        private int _id;
        private string _name;
        private bool _enabled;
        private bool _supported;

        /// <summary>
        /// Supported barcode symbology
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                Set(() => Id, ref _id, value);
            }
        }

        /// <summary>
        /// Barcode symbology name
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                Set(() => Name, ref _name, value);
            }
        }

        /// <summary>
        /// Whether to attempt to recognize this symbology
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                Set(() => Enabled, ref _enabled, value);
            }
        }

        /// <summary>
        /// Whether this symbology is supported by the recognition service
        /// </summary>
        public bool Supported
        {
            get
            {
                return _supported;
            }

            set
            {
                Set(() => Supported, ref _supported, value);
            }
        }
    }
}
