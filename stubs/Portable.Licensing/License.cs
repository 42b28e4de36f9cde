// Stand-in for the Portable.Licensing package, which is not served here: only the members this
// project calls. A licence is an XML document whose Signature element holds a base64 ECDSA
// (SHA-256) signature over the document without that element.
using Org.BouncyCastle.Security;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Portable.Licensing
{
    public enum LicenseType
    {
        Trial,
        Standard
    }

    public class License
    {
        private XElement _xml;

        public Guid Id { get; private set; }
        public LicenseType Type { get; private set; }
        public DateTime Expiration { get; private set; }
        public IList<string> ProductFeatures { get; private set; }

        public static License Load(string xml)
        {
            var element = XElement.Parse(xml);
            return new License
            {
                _xml = element,
                Id = Guid.Parse(element.Element("Id").Value),
                Type = (LicenseType)Enum.Parse(typeof(LicenseType), element.Element("Type").Value),
                Expiration = DateTime.Parse(element.Element("Expiration").Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal),
                ProductFeatures = element.Elements("ProductFeatures").Elements("Feature").Select(f => (string)f.Attribute("name")).ToList()
            };
        }

        public bool VerifySignature(string publicKey)
        {
            try
            {
                var unsigned = new XElement(_xml);
                var signature = unsigned.Element("Signature");
                signature.Remove();
                var data = Encoding.UTF8.GetBytes(unsigned.ToString(SaveOptions.DisableFormatting));

                var signer = SignerUtilities.GetSigner("SHA256withECDSA");
                signer.Init(false, PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey)));
                signer.BlockUpdate(data, 0, data.Length);
                return signer.VerifySignature(Convert.FromBase64String(signature.Value));
            }
            catch (Exception)
            {
                // A key or signature that does not parse fails the check.
                return false;
            }
        }
    }
}
