/*
 * Record of one barcode scan: decoded text, code type, time, image reference, corner coordinates
 * as text, position and license.
 */
using System;

namespace ZalroZa.Keypad.Models
{
    public class Scan
    {
        public string Id { get; set; }
        public string Data { get; set; }
        public DateTime Created { get; set; }
        public string CodeType { get; set; }
        public string ImageUri { get; set; }
        public string CornerCoordinates { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string LicenseId { get; set; }
    }
}
