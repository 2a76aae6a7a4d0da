using System;
using System.ComponentModel;

namespace Infralution.Licensing
{
    /**
     * Represents an encrypted license
     */
    class EncryptedLicense : License
    {
        /**
         * The license key
         */
        private string _key;

        /**
         * The license serial number
         */
        private int _serialNo;

        /**
         * The product information string
         */
        private string _productInfo = null;

        /**
         * Create a new Encrypted License based on the license key, serial no and product information
         */
        public EncryptedLicense(string key, int serialNo, string productInfo)
        {
            _key = key;
            _serialNo = serialNo;
            _productInfo = productInfo;
        }

        /**
         * Implements License.LicenseKey to return the encrypted license key
         */
        public override string LicenseKey
        {
            get
            {
                return _key;
            }
        }
      
        /**
         * Properties for the product information fields
         */
        public string ProductInfo
        {
            get
            {
                return _productInfo;
            }
        }
       
        /// <summary>
        /// The license holds no resources, so there is nothing to release.
        /// </summary>
        public override void Dispose()
        {
            ;
        }

        /**
         * The license serial no
         */
        public int SerialNo
        {
            get
            {
                return _serialNo;
            }
        }
        /**
        * Compute a simple checksum for a string (mod 1000) - this is not very
        * strong but may catch some people
        */
        public static string Checksum(string input)
        {
            int hashCode = (input == null ? 0 : HashString(input));
            // C# % keeps the sign of the dividend, giving -999..999. Abs turns this into 0..999
            // with no leading zeros. Example: -12345 gives -345, then "345". Null input gives "0".
            hashCode = Math.Abs(hashCode % 1000);
            return hashCode.ToString();
        }

        /**
         * Compute the has code from a string
         */
        private static int HashString(string szStr)
        {
            int hiValue = 0x1505;
            for (int i = 0; i < szStr.Length; i++)
            {
                int c = (int)szStr[i];
                // + binds tighter than ^, so this is (h * 33) ^ c. Overflow wraps in an unchecked
                // context, so the hash can be negative. Example for "a": 5381 * 33 = 177573, ^ 97
                // = 177604, checksum "604".
                hiValue = (int)((hiValue << 5) + hiValue ^ (int)c);
            }
            return hiValue;
        }

    }
}
