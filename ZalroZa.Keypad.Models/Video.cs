/*
 * Record linking a stored image reference to a camera name, creation time and license.
 */
using System;

namespace ZalroZa.Keypad.Models
{
    public class Video
    {
        public string Id { get; set; }
        public DateTime Created { get; set; }
        public string ImageUri { get; set; }
        public string LicenseId { get; set; }
        public string Camera { get; set; }
    }
}
