/*
 * Turns a string into Base64 of its UTF-8 bytes XORed with a repeating key literal, and back
 * again. Both methods return null or empty input unchanged, so those values round-trip too.
 */
using System.Text;
using System.Security.Cryptography;
using System;


namespace BraveRix
{
    public class TS_APIEncryptor
    {
        public TS_APIEncryptor() { }

        public static string Encrypt( string strInput )
        {
            if ( strInput == null || strInput.Length < 1 )
                return strInput;
            
            byte[] bToEncrypt   = Encoding.UTF8.GetBytes( strInput );
            // The same literal appears in Decrypt, and both must change together or round trips
            // break.
            byte[] bKey         = Encoding.UTF8.GetBytes( "XOR_KEY_PLACEHOLDER" );

            for ( int i = 0 ; i < bToEncrypt.Length ; ++i )
            {
                int j = i % bKey.Length;

                bToEncrypt[i] = ( byte )( bToEncrypt[i] ^ bKey[j] );
            }

            string result = Convert.ToBase64String( bToEncrypt );

            return result;
        }

        public static string Decrypt( string strInput )
        {
            if ( strInput == null || strInput.Length < 1 )
                return strInput;

            // Turns spaces back into '+', which URL form decoding would have turned into spaces.
            // Text that is still not valid Base64 makes the next line throw FormatException.
            strInput            = strInput.Replace( " ", "+" );
            byte[] ToDecrypt    = Convert.FromBase64String( strInput );
            byte[] bKey         = Encoding.UTF8.GetBytes( "XOR_KEY_PLACEHOLDER" );

            for ( int i = 0 ; i < ToDecrypt.Length ; ++i )
            {
                int j = i % bKey.Length;

                ToDecrypt[i] = ( byte )( ToDecrypt[i] ^ bKey[j] );
            }

            string result = Encoding.UTF8.GetString( ToDecrypt );

            return result;
        }
    }
}
