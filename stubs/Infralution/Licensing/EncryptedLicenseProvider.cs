// Stand-in for the EncryptedLicenseProvider of the Infralution licensing library, which no
// registry serves: a small working replacement with only the members that this project calls.
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Infralution.Licensing
{
    /// <summary>
    /// Gives a licence only for a key whose RSA signature verifies against the public key in the
    /// product's licence parameters. A key reads "serial no:product info:base64 signature", the
    /// signature being over "serial no:product info".
    /// </summary>
    class EncryptedLicenseProvider : LicenseProvider
    {
        private static string _licenseParameters;

        public static void SetParameters(string licenseParameters)
        {
            _licenseParameters = licenseParameters;
        }

        /// <summary>
        /// The licence file of a type: "type name.lic" beside the type's assembly.
        /// </summary>
        public static string LicenseFile(Type type)
        {
            return Path.Combine(Path.GetDirectoryName(type.Assembly.Location), type.Name + ".lic");
        }

        /// <summary>
        /// At design time the key comes from the licence file and a valid one is saved in the
        /// context; at runtime it is the key that the context saved.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (context.UsageMode != LicenseUsageMode.Designtime)
            {
                return ValidateKey(context.GetSavedLicenseKey(type, null));
            }
            string file = LicenseFile(type);
            License license = File.Exists(file) ? ValidateKey(File.ReadAllText(file).Trim()) : null;
            if (license != null)
            {
                context.SetSavedLicenseKey(type, license.LicenseKey);
            }
            return license;
        }

        /// <summary>
        /// The licence that a key carries, or null when its signature does not verify.
        /// </summary>
        public static EncryptedLicense ValidateKey(string key)
        {
            string[] parts = (key ?? string.Empty).Split(':');
            int serialNo;
            if (parts.Length != 3 || !int.TryParse(parts[0], out serialNo))
            {
                return null;
            }
            XmlDocument parameters = new XmlDocument();
            parameters.LoadXml(_licenseParameters);
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(parameters.SelectSingleNode("//RSAKeyValue").OuterXml);
                byte[] data = Encoding.UTF8.GetBytes(parts[0] + ":" + parts[1]);
                try
                {
                    return rsa.VerifyData(data, "SHA1", Convert.FromBase64String(parts[2])) ? new EncryptedLicense(key, serialNo, parts[1]) : null;
                }
                catch (FormatException)
                {
                    return null;
                }
            }
        }
    }
}
