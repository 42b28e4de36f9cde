using System.Collections.Generic;
using ZalroZa.Keypad.Models;

namespace ZalroZa.Keypad.Services
{
    /// <summary>
    /// Decodes barcodes in camera frames.
    /// </summary>
    public interface IBarcodeRecognitionService
    {
        IEnumerable<int> GetSupportedSymbologies();

        /// <summary>
        /// Decodes 32-bit BGRA pixels, looking only for the given symbologies (all supported ones
        /// when none are given); null when nothing is found.
        /// </summary>
        BarcodeResult Recognize(byte[] pixels, int width, int height, IEnumerable<int> symbologies);
    }
}
