using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace ELRIVEL.Controls
{
    internal class Haha
    {
        #region Variables

        private static Haha _haha;
        private string _str1 = "LICENSE-TOKEN-PLACEHOLDER";
        private string _str2 = "LICENSE-SALT-PLACEHOLDER";

        #endregion

        #region Properties

        internal int MyProperty { get; private set; }
        internal int Pass { get; private set; }

        #endregion

        #region Constructors

        private Haha()
        {
            MyProperty = 0;
            Pass = 0;
        }

        #endregion

        #region Instancing

        /// <summary>
        /// Returns the one shared instance, creating it on the first call; every call, the first
        /// included, adds one to MyProperty.
        /// </summary>
        internal static Haha Get()
        {
            if (_haha == null)
            {
                _haha = new Haha();
            }
            _haha.MyProperty++;
            return _haha;
        }

        #endregion

        #region Methods

        internal void Set(string userName, string sn, Uri licenseUri)
        {
            var si = Application.GetResourceStream(licenseUri);
            string decrypted;
            using (var key = si.Stream)
            {
                using (var aes = new AesManaged())
                {
                    // The key comes from the serial number followed by the user name, salted with
                    // the UTF-8 bytes of _str2.
                    var PBKDF2 = new Rfc2898DeriveBytes(sn + userName, Encoding.UTF8.GetBytes(_str2));
                    // Sixteen bytes gives a 128-bit AES key.
                    aes.Key = PBKDF2.GetBytes(16);
                    // The resource starts with a four-byte length and that many IV bytes, so they
                    // must be read before the CryptoStream wraps the same stream.
                    aes.IV = ReadByteArray(key);
                    var cs = new CryptoStream(key, aes.CreateDecryptor(), CryptoStreamMode.Read);
                    var sr = new StreamReader(cs, Encoding.Unicode);
                    try
                    {
                        decrypted = sr.ReadToEnd();
                        sr.Dispose();
                        cs.Dispose();
                    }
                    catch (Exception exc)
                    {
                        // The exception message takes the place of the text, so the comparison
                        // below then fails.
                        decrypted = exc.Message;
                    }
                }
            }
            // Pass is only ever set to 1 here, so a later failed check leaves an earlier pass in
            // place.
            if (decrypted == _str1)
                Pass = 1;
        }

        /// <summary>
        /// methods to return the array of bytes that was written to the stream.
        /// retrieve the array length from the stream first
        ///<br>  note: we use a fixed integer for the length (not the size specified for the data type)</br>
        ///   so that this class can share a common array length among all datatypes
        /// </summary>
        private static byte[] ReadByteArray(Stream s)
        {
            byte[] lengthBytes = new byte[4]; //an Int32 is always four bytes
            if (s.Read(lengthBytes, 0, lengthBytes.Length) != lengthBytes.Length)
                throw new SystemException("Unknown Exception");

            // The length is read in the platform's byte order, and a length of zero yields an
            // empty array.
            byte[] receivedBytes = new byte[BitConverter.ToInt32(lengthBytes, 0)];
            if (s.Read(receivedBytes, 0, receivedBytes.Length) != receivedBytes.Length)
                throw new SystemException("Unknown Exception");

            return receivedBytes;
        }

        #endregion
    }
}
