/*
 * Converts a string to Base64 of its UTF-8 bytes XORed with a repeating key literal, and back. It
 * uses the same steps as TS_APIEncryptor but its own literal, so text from one class is not
 * readable by the other. Null or empty input is returned unchanged.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace MiniGolfKing.Client
{
    public static class CEncryptor
    {
        public static string Encrypt(string ToEncrypt)
        {
            if (ToEncrypt == null || ToEncrypt.Length < 1)
                return ToEncrypt;

            byte[] bToEncrypt   = System.Text.Encoding.UTF8.GetBytes(ToEncrypt);
            // Decrypt repeats this literal, and the two must match for Decrypt(Encrypt(s)) to give
            // s back.
            byte[] bKey         = System.Text.Encoding.UTF8.GetBytes("CLIENT_XOR_KEY_PLACEHOLDER");

            for (int i = 0; i < bToEncrypt.Length; i++)
            {
                int j = i % bKey.Length;

                bToEncrypt[i] = (byte)(bToEncrypt[i] ^ bKey[j]);
            }

            string result = System.Convert.ToBase64String(bToEncrypt);
            
            return result;
        }

        public static string Decrypt(string cypherString)
        {
            if (cypherString == null || cypherString.Length < 1)
                return cypherString;

            // Spaces become '+' again, undoing URL form decoding of Base64 text. Invalid Base64
            // then throws FormatException.
            cypherString            = cypherString.Replace(" ", "+");
            byte[] ToDecrypt        = System.Convert.FromBase64String(cypherString);
            byte[] bKey             = System.Text.Encoding.UTF8.GetBytes("CLIENT_XOR_KEY_PLACEHOLDER");

            for (int i = 0; i < ToDecrypt.Length; i++)
            {
                int j = i % bKey.Length;
                
                ToDecrypt[i] = (byte)(ToDecrypt[i] ^ bKey[j]);
            }

            string result = System.Text.Encoding.UTF8.GetString(ToDecrypt);

            return result;
        }
    }
}
