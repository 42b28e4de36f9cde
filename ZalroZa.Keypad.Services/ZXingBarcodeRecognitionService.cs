using System.Collections.Generic;
using System.Linq;
using ZalroZa.Keypad.Models;
using ZXing;

namespace ZalroZa.Keypad.Services
{
    /// <summary>
    /// Barcode recognition with ZXing; symbology ids are ZXing's BarcodeFormat values.
    /// </summary>
    public class ZXingBarcodeRecognitionService : IBarcodeRecognitionService
    {
        /// <summary>
        /// The formats ZXing's reader decodes when no format is named; MSI, IMB and Pharmacode it
        /// reads only on request, as they are easily found in noise.
        /// </summary>
        private static readonly BarcodeFormat[] SupportedFormats =
        {
            BarcodeFormat.AZTEC, BarcodeFormat.CODABAR, BarcodeFormat.CODE_39, BarcodeFormat.CODE_93, BarcodeFormat.CODE_128,
            BarcodeFormat.DATA_MATRIX, BarcodeFormat.EAN_8, BarcodeFormat.EAN_13, BarcodeFormat.ITF, BarcodeFormat.MAXICODE,
            BarcodeFormat.PDF_417, BarcodeFormat.QR_CODE, BarcodeFormat.RSS_14, BarcodeFormat.RSS_EXPANDED, BarcodeFormat.UPC_A, BarcodeFormat.UPC_E
        };

        public IEnumerable<int> GetSupportedSymbologies()
        {
            return SupportedFormats.Cast<int>();
        }

        public BarcodeResult Recognize(byte[] pixels, int width, int height, IEnumerable<int> symbologies)
        {
            var reader = new BarcodeReaderGeneric();
            reader.Options.PossibleFormats = (symbologies != null && symbologies.Any() ? symbologies : GetSupportedSymbologies()).Select(s => (BarcodeFormat)s).ToList();

            var result = reader.Decode(new RGBLuminanceSource(pixels, width, height, RGBLuminanceSource.BitmapFormat.BGRA32));
            return result == null ? null : new BarcodeResult { Value = result.Text, Type = result.BarcodeFormat.ToString() };
        }
    }
}
