/*
 * Shows a live camera preview while the control is visible and stops after the first decoded
 * barcode or after an idle timeout. Becoming visible calls StartScanning, which re-reads the
 * settings, opens the camera chosen by BarcodeCameraIndex and subscribes to its frames.
 * Camera_NewFrame copies each frame on the camera's thread, decodes at most one frame per
 * frame-rate interval, and passes the display and the outcome to the UI thread. StopScanning
 * unsubscribes, clears _camera and collapses the control, so the next showing starts a fresh scan
 * with new settings and a new idle timer.
 */
using AForge.Video;
using AForge.Video.DirectShow;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZalroZa.Keypad.Models;
using ZalroZa.Keypad.Services;

namespace ZalroZa.Keypad.Controls
{
    /// <summary>
    /// Shows the camera while visible and decodes barcodes in its frames; a decoded value is sent
    /// as keys when BarcodeSendOnScan is set.
    /// </summary>
    public partial class BarcodeScannerControl : UserControl
    {
        private readonly ISettingsService _settingsService = new SettingsService();
        private readonly IKeyService _keyService = new KeyService();
        private readonly IBarcodeRecognitionService _recognitionService = new ZXingBarcodeRecognitionService();
        /// <summary>
        /// Reloaded on each StartScanning and read from the camera's thread in Camera_NewFrame.
        /// </summary>
        private KeypadSettings _settings;
        private VideoCaptureDevice _camera;
        private DateTime _scanStarted;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first frame the control ever receives is decoded.
        /// </summary>
        private DateTime _lastRecognition;

        public BarcodeScannerControl()
        {
            InitializeComponent();

            IsVisibleChanged += (sender, e) =>
            {
                if (IsVisible)
                {
                    StartScanning();
                }
            };
        }

        private void StartScanning()
        {
            _settings = _settingsService.GetSettings();
            var cameras = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            // Indices 0 to Count-1 are usable; with no cameras, any index of 0 or more stops here
            // and no camera is opened.
            if (_settings.BarcodeCameraIndex >= cameras.Count)
            {
                ScanStatusText.Text = "No camera found";
                return;
            }

            ScanStatusText.Text = "Scanning...";
            // The idle timeout in Camera_NewFrame is measured from this moment.
            _scanStarted = DateTime.UtcNow;
            _camera = new VideoCaptureDevice(cameras[_settings.BarcodeCameraIndex].MonikerString);
            _camera.NewFrame += Camera_NewFrame;
            _camera.Start();
        }

        /// <summary>
        /// Runs on the camera's thread: at most BarcodeCameraFrameRate frames a second are decoded,
        /// and the frame and any result are shown on the UI thread.
        /// </summary>
        private void Camera_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            var frame = eventArgs.Frame;
            // Format32bppArgb lays the bytes out as B, G, R, A, which matches both
            // PixelFormats.Bgra32 and the BGRA input that Recognize expects.
            var data = frame.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // Stride times Height bytes: a 640×480 frame has a stride of 2560 and needs 1,228,800
            // bytes.
            var pixels = new byte[data.Stride * data.Height];
            // The pixels are copied into a managed array so that the decoder and the UI-thread
            // closure can use them after the bitmap is unlocked.
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            frame.UnlockBits(data);

            BarcodeResult result = null;
            // At 15 fps the interval is 1/15 s, about 67 ms; frames that arrive sooner are still
            // shown but not decoded.
            if (DateTime.UtcNow - _lastRecognition >= TimeSpan.FromSeconds(1.0 / _settings.BarcodeCameraFrameRate))
            {
                _lastRecognition = DateTime.UtcNow;
                result = _recognitionService.Recognize(pixels, data.Width, data.Height, _settings.BarcodeSymbologiesEnabled);
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Frames already queued when scanning stopped are dropped.
                if (_camera == null)
                {
                    return;
                }

                CameraImage.Source = BitmapSource.Create(data.Width, data.Height, 96, 96, PixelFormats.Bgra32, null, pixels, data.Stride);
                if (result != null)
                {
                    ScanStatusText.Text = result.Value;
                    if (_settings.BarcodeSendOnScan)
                    {
                        _keyService.SendKeys(result.Value);
                    }

                    StopScanning();
                }
                else if (DateTime.UtcNow - _scanStarted >= TimeSpan.FromSeconds(_settings.BarcodeCameraIdleDuration))
                {
                    // This is checked only when a frame arrives: with a BarcodeCameraIdleDuration
                    // of 30, the first undecoded frame at least 30 s after the start ends the
                    // scan.
                    StopScanning();
                }
            }));
        }

        /// <summary>
        /// Stops the camera and hides the scanner.
        /// </summary>
        public void StopScanning()
        {
            if (_camera != null)
            {
                _camera.NewFrame -= Camera_NewFrame;
                _camera.SignalToStop();
                _camera = null;
            }

            Visibility = Visibility.Collapsed;
        }
    }
}
