/*
 * Renders barcodes with ZXing's pixel writer and passes the raw pixels back through the
 * IBarcodeRecognitionService interface. A successful result carries the decoded text in Value and
 * the format name in Type, and a null result means nothing was found. The last argument lists
 * allowed formats as int BarcodeFormat values, and passing null lets both test formats decode.
 */
using ZXing;
using Xunit;
using ZalroZa.Keypad.Services;

namespace ZalroZa.Keypad.Tests
{
    public class ZXingBarcodeRecognitionServiceTests
    {
        private readonly IBarcodeRecognitionService _service = new ZXingBarcodeRecognitionService();

        private static ZXing.Rendering.PixelData Write(BarcodeFormat format, string text)
        {
            var writer = new BarcodeWriterPixelData { Format = format, Options = { Width = 300, Height = 150, Margin = 10 } };
            return writer.Write(text);
        }

        [Theory]
        [InlineData(BarcodeFormat.CODE_128, "KEYPAD-128")]
        [InlineData(BarcodeFormat.QR_CODE, "keypad qr")]
        public void ABarcodeDecodesToItsTextAndType(BarcodeFormat format, string text)
        {
            var image = Write(format, text);

            // Width and Height come from the rendered image rather than the writer options, so
            // they match the pixel buffer.
            var result = _service.Recognize(image.Pixels, image.Width, image.Height, null);

            Assert.Equal(text, result.Value);
            Assert.Equal(format.ToString(), result.Type);
        }

        [Fact]
        public void NothingIsFoundInABlankImageOrInADisallowedSymbology()
        {
            var image = Write(BarcodeFormat.QR_CODE, "keypad qr");

            // A zero-filled buffer of the same length gives a uniform image with no barcode in it.
            Assert.Null(_service.Recognize(new byte[image.Pixels.Length], image.Width, image.Height, null));
            // A readable QR image with only CODE_128 allowed is expected to return null.
            Assert.Null(_service.Recognize(image.Pixels, image.Width, image.Height, new[] { (int)BarcodeFormat.CODE_128 }));
        }
    }
}
