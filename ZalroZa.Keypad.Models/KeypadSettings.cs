/*
 * Holds keypad, keyboard-layout and barcode-camera settings as a bindable object that is also
 * serialized with Json.NET. Each stored property goes through the MvvmLight Set helper, so bound
 * views get a PropertyChanged notification when an assignment changes the value. Field
 * initializers supply defaults, which stay in place for any key absent from the loaded JSON.
 * Members marked JsonIgnore are computed on every read and are never written to or read from JSON.
 * Changing the recognition method also broadcasts a message through the default messenger.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace ZalroZa.Keypad.Models
{
    public class KeypadSettings : ObservableObject
    {
        private string _keyboardPosition;
        /// <summary>
        /// Set compares the old and new value and raises PropertyChanged only when they differ, so
        /// assigning the same string again notifies nothing.
        /// </summary>
        public string KeyboardPosition { get { return _keyboardPosition; } set { Set(() => KeyboardPosition, ref _keyboardPosition, value); } }

        /// <summary>
        /// Stored as text rather than a number, with a default of "28".
        /// </summary>
        private string _keyButtonTextSize = "28";
        public string KeyButtonTextSize { get { return _keyButtonTextSize; } set { Set(() => KeyButtonTextSize, ref _keyButtonTextSize, value); } }

        private bool _enableVerboseLogging;
        public bool EnableVerboseLogging { get { return _enableVerboseLogging; } set { Set(() => EnableVerboseLogging, ref _enableVerboseLogging, value); } }

        private bool _enableScanUpload = true;
        public bool EnableScanUpload { get { return _enableScanUpload; } set { Set(() => EnableScanUpload, ref _enableScanUpload, value); } }

        private bool _enableScanEvent;
        public bool EnableScanEvent { get { return _enableScanEvent; } set { Set(() => EnableScanEvent, ref _enableScanEvent, value); } }

        private int[] _keyboardLocation;
        /// <summary>
        /// Set compares arrays by reference, so changing an element in place raises no
        /// notification; assign a new array to notify.
        /// </summary>
        public int[] KeyboardLocation { get { return _keyboardLocation; } set { Set(() => KeyboardLocation, ref _keyboardLocation, value); } }

        private int _keyboardDockedWidth;
        public int KeyboardDockedWidth { get { return _keyboardDockedWidth; } set { Set(() => KeyboardDockedWidth, ref _keyboardDockedWidth, value); } }

        private int _keyboardDockedHeight;
        public int KeyboardDockedHeight { get { return _keyboardDockedHeight; } set { Set(() => KeyboardDockedHeight, ref _keyboardDockedHeight, value); } }

        private int _keyboardFloatWidth;
        public int KeyboardFloatWidth { get { return _keyboardFloatWidth; } set { Set(() => KeyboardFloatWidth, ref _keyboardFloatWidth, value); } }

        private int _keyboardFloatHeight;
        public int KeyboardFloatHeight { get { return _keyboardFloatHeight; } set { Set(() => KeyboardFloatHeight, ref _keyboardFloatHeight, value); } }

        private bool _isNightTheme;
        public bool IsNightTheme { get { return _isNightTheme; } set { Set(() => IsNightTheme, ref _isNightTheme, value); } }

        private string _keypadDecimalCharacter = ".";
        public string KeypadDecimalCharacter { get { return _keypadDecimalCharacter; } set { Set(() => KeypadDecimalCharacter, ref _keypadDecimalCharacter, value); } }

        private string _barcodeScanAction;
        public string BarcodeScanAction { get { return _barcodeScanAction; } set { Set(() => BarcodeScanAction, ref _barcodeScanAction, value); } }

        private string _barcodeRecognitionMethod;
        /// <summary>
        /// The message is sent after Set on every assignment, even when the value is unchanged, and
        /// also when the JSON deserializer sets this property.
        /// </summary>
        public string BarcodeRecognitionMethod { get { return _barcodeRecognitionMethod; } set { Set(() => BarcodeRecognitionMethod, ref _barcodeRecognitionMethod, value); Messenger.Default.Send(new BarcodeRecognitionMethodChangedMessage()); } }

        /// <summary>
        /// Plain auto-property: it raises no PropertyChanged, so bindings see a new array only when
        /// they read it again.
        /// </summary>
        public int[] BarcodeSymbologiesEnabled { get; set; }

        private string _barcodeFormatString;
        public string BarcodeFormatString { get { return _barcodeFormatString; } set { Set(() => BarcodeFormatString, ref _barcodeFormatString, value); } }

        private string _barcodeAction;
        public string BarcodeAction { get { return _barcodeAction; } set { Set(() => BarcodeAction, ref _barcodeAction, value); } }

        private int _barcodeCameraIndex;
        public int BarcodeCameraIndex { get { return _barcodeCameraIndex; } set { Set(() => BarcodeCameraIndex, ref _barcodeCameraIndex, value); } }

        private int _barcodeCameraFrameRate = 15;
        public int BarcodeCameraFrameRate { get { return _barcodeCameraFrameRate; } set { Set(() => BarcodeCameraFrameRate, ref _barcodeCameraFrameRate, value); } }

        private bool _barcodeSendOnScan = true;
        public bool BarcodeSendOnScan { get { return _barcodeSendOnScan; } set { Set(() => BarcodeSendOnScan, ref _barcodeSendOnScan, value); } }

        /// <summary>
        /// Neither this delay nor the idle duration below is range-checked here; zero or negative
        /// values are stored as given.
        /// </summary>
        private int _barcodeScanDelay = 3;
        public int BarcodeScanDelay { get { return _barcodeScanDelay; } set { Set(() => BarcodeScanDelay, ref _barcodeScanDelay, value); } }

        private int _barcodeCameraIdleDuration = 30;
        public int BarcodeCameraIdleDuration { get { return _barcodeCameraIdleDuration; } set { Set(() => BarcodeCameraIdleDuration, ref _barcodeCameraIdleDuration, value); } }

        /// <summary>
        /// Read-only and JsonIgnored, like the members below, so saved settings neither contain nor
        /// change it.
        /// </summary>
        [JsonIgnore]
        public string BarcodeRecognitionKey { get { return "YOUR_BARCODE_RECOGNITION_KEY"; } }

        [JsonIgnore]
        public string LicensePublicKey { get { return "MIIBKjCB4wYHKoZIzj0CWFIU4fPUIDYsDglyauiYZSENIwUL/////iFLOFTDSFVXCBLWWEEEUDQ///////////////3gIjOb/////bTWIMYCGZIXVELSIVYFFMG///////////////zMXTqOGfmiTaAzj+e9CTvTeqigPNkqiDLg3ekVSC1q9bCJVxKHzP66RGbwNEYoKcrdF79oc3BcdsGGLMLlM9Nh9AmKD/f10xQosAJakbB5gO9iV0L1aEsD0YoBnwFtNN////5QIRKS//////////+46dtupfvabPY2zzO8ZjLEVzCHK9WXVBjzhEmhZEQ9n1mh3AFnnxnc3UB7boVdw65IfuGWm37EcQOwC5e/ZKeBtN6hEFYG/fGdZgN57GQpOjsqEgO6Y2T="; } }

        [JsonIgnore]
        public string ApiEndpoint { get { return "https://keypad-api.example/"; } }

        /// <summary>
        /// Resolves under the machine-wide application data folder on each read; the file itself is
        /// neither created nor checked here.
        /// </summary>
        [JsonIgnore]
        public string LicenseFilePath { get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ZalroZa\xKeyPad\license.lic"); } }

        /// <summary>
        /// Built the same way as the license path, in the same folder.
        /// </summary>
        [JsonIgnore]
        public string DebugVideoPath { get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"ZalroZa\xKeyPad\debug_video.avi"); } }

        /// <summary>
        /// Reports the version of the entry assembly, the running executable, not of the assembly
        /// holding this class.
        /// </summary>
        [JsonIgnore]
        public string Version { get { return Assembly.GetEntryAssembly().GetName().Version.ToString(); } }
    }

    /// <summary>
    /// Carries no data; receivers get only the fact that BarcodeRecognitionMethod was assigned and
    /// must read the settings for the value.
    /// </summary>
    public class BarcodeRecognitionMethodChangedMessage
    {

    }
}
