/*
 * Same AES scheme as PushEncryptor: CBC mode, PKCS7 padding, a fixed IV and Base64 text, with its
 * own key field. Text from one class decrypts with the other only while the two key values match.
 */
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System;


namespace BraveRix
{
    public class VersionEncryptor
    {
        private static string key = "AES_KEY_PLACEHLD";

        public VersionEncryptor() { }

        public static string Encrypt( string Input )
        {
            RijndaelManaged aesAlgorithm = new RijndaelManaged();
            aesAlgorithm.KeySize = 256;
            aesAlgorithm.BlockSize = 128;
            aesAlgorithm.Mode = CipherMode.CBC;
            aesAlgorithm.Padding = PaddingMode.PKCS7;
            // Setting Key replaces the 256 KeySize with the key's actual UTF-8 byte length, which
            // must be 16, 24 or 32 bytes.
            aesAlgorithm.Key = Encoding.UTF8.GetBytes( key );
            aesAlgorithm.IV = new byte[] { 0x01, 0x02, 0x04, 0x08, 0x06, 0x07, 0x04, 0x09, 0x07, 0x06, 0x04, 0x05, 0x01, 0x06, 0x01, 0x07 };
            ICryptoTransform encryptor = aesAlgorithm.CreateEncryptor( aesAlgorithm.Key, aesAlgorithm.IV );

            byte[] result = null;

            using ( MemoryStream msEncrypt = new MemoryStream() )
            {
                using ( CryptoStream csEncrypt = new CryptoStream( msEncrypt, encryptor, CryptoStreamMode.Write ) )
                {
                    byte[] from = Encoding.UTF8.GetBytes( Input );

                    csEncrypt.Write( from, 0, from.Length );
                }

                // Read after the inner using ends, because disposing the CryptoStream flushes the
                // last padded block. A 20-byte input gives 32 bytes of ciphertext and 44 Base64
                // characters.
                result = msEncrypt.ToArray();
            }

            string strResult = Convert.ToBase64String( result );

            return strResult;
        }

        public static string Decrypt( string Input )
        {
            RijndaelManaged aesAlgorithm = new RijndaelManaged();
            aesAlgorithm.KeySize = 256;
            aesAlgorithm.BlockSize = 128;
            aesAlgorithm.Mode = CipherMode.CBC;
            aesAlgorithm.Padding = PaddingMode.PKCS7;
            aesAlgorithm.Key = Encoding.UTF8.GetBytes( key );
            aesAlgorithm.IV = new byte[] { 0x01, 0x02, 0x04, 0x08, 0x06, 0x07, 0x04, 0x09, 0x07, 0x06, 0x04, 0x05, 0x01, 0x06, 0x01, 0x07 };

            // Restores '+' characters that were turned into spaces, for example by URL form
            // decoding.
            Input = Input.Replace( " ", "+" );
            
            // Uses the Key and IV properties set above. A null Input has already thrown
            // NullReferenceException at Replace, and a different key makes disposal throw
            // CryptographicException.
            ICryptoTransform decryptor = aesAlgorithm.CreateDecryptor();

            byte[] result = null;

            using ( MemoryStream msEncrypt = new MemoryStream() )
            {
                using ( CryptoStream csEncrypt = new CryptoStream( msEncrypt, decryptor, CryptoStreamMode.Write ) )
                {
                    byte[] from = Convert.FromBase64String( Input );

                    csEncrypt.Write( from, 0, from.Length );
                }

                result = msEncrypt.ToArray();
            }

            string strResult = Encoding.UTF8.GetString( result );

            return strResult;
        }
    }
}
