using Newtonsoft.Json;

namespace ZalroZa.Keypad.Models
{
    /// <summary>
    /// Holds one decoded barcode; Location gives its four corners in the frame, so the result can
    /// be outlined or mapped back to the image.
    /// </summary>
    public class BarcodeResult
    {
        public string Value { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Null until a corner set is assigned, so readers must check before using it.
        /// </summary>
        public Quad Location { get; set; }
    }

    //
    // Summary:
    //     A quadrilateral, with four corner points.
    public class Quad
    {
        //
        // Summary:
        //     Represents the bottom left corner of the quad.
        public Point BottomLeft;
        //
        // Summary:
        //     Represents the bottom right corner of the quad.
        public Point BottomRight;
        //
        // Summary:
        //     Represents the top left corner of the quad.
        public Point TopLeft;
        //
        // Summary:
        //     Represents the top right corner of the quad.
        public Point TopRight;
    }
}
