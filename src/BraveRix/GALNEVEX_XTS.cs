/*
 * Reads and writes files scrambled by XOR with a repeating key, and loads such a file straight
 * into an XmlDocument. Decrypt holds the core loop: DecryptFile and XtsToXml call it, and
 * EncryptFile repeats the same loop inline. XOR with the same key undoes itself, so EncryptFile
 * and DecryptFile produce identical output from identical input.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace BraveRix
{
    public class Galnevex_Xts
    {
        public const string skey = "XOR_KEY_PLACEHOLDER";

        /// <summary>
        /// Works in place: the caller's array is changed and that same array is returned, so keep a
        /// copy if the original bytes are still needed. Byte i is XORed with key byte i % key
        /// length, so with an n-byte key, byte n + 2 reuses key byte 2.
        /// </summary>
        public static byte[] Decrypt( byte[] btEncrypted )
        {
            byte[] btKey = Encoding.UTF8.GetBytes( skey );

            for ( int i = 0; i < btEncrypted.Length; i++ )
            {
                int j = i % btKey.Length;

                btEncrypted[i] = ( byte )( btEncrypted[i] ^ btKey[j] );
            }

            return btEncrypted;
        }

        /// <summary>
        /// 파일을 암호화해서 저장
        /// </summary>
        /// <param name="sInputFilename">원본 파일</param>
        /// <param name="sOutputFilename">결과 파일</param>
        public static void EncryptFile( string sInputFilename, string sOutputFilename )
        {
            FileStream fsInput  = new FileStream( sInputFilename, FileMode.Open, FileAccess.Read );
            // FileMode.Create overwrites any existing output file, and the whole input is held in
            // memory at once.
            FileStream fsOutput = new FileStream( sOutputFilename, FileMode.Create, FileAccess.Write );

            byte[] btEncrypted = new byte[fsInput.Length];
            fsInput.Read( btEncrypted, 0, btEncrypted.Length );

            byte[] btKey = Encoding.UTF8.GetBytes( skey );

            for (int i = 0; i < btEncrypted.Length; i++)
            {
                int j = i % btKey.Length;

                btEncrypted[i] = (byte)(btEncrypted[i] ^ btKey[j]);
            }

            fsOutput.Write( btEncrypted, 0, btEncrypted.Length );
            fsOutput.Close();
            fsInput.Close();
        }

        /// <summary>
        /// 파일을 복호화해서 저장
        /// </summary>
        /// <param name="sInputFilename">원본 파일</param>
        /// <param name="sOutputFilename">결과 파일</param>
        public static void DecryptFile(string sInputFilename, string sOutputFilename)
        {
            FileStream fsInput = new FileStream(sInputFilename, FileMode.Open, FileAccess.Read);
            FileStream fsOutput = new FileStream(sOutputFilename, FileMode.Create, FileAccess.Write);

            byte[] btEncrypted = new byte[fsInput.Length];
            fsInput.Read(btEncrypted, 0, btEncrypted.Length);

            // btDecrypted is the same array as btEncrypted, changed in place by Decrypt.
            byte[] btDecrypted = Decrypt( btEncrypted );

            fsOutput.Write(btDecrypted, 0, btDecrypted.Length);
            fsOutput.Close();
            fsInput.Close();
        }

        public static XmlDocument XtsToXml( string strXtsFilePath )
        {
            FileStream fsInput  = new FileStream( strXtsFilePath, FileMode.Open, FileAccess.Read );
            byte[] btEncrypted  = new byte[fsInput.Length];
            
            fsInput.Read( btEncrypted, 0, btEncrypted.Length );
            byte[] btDecrypted  = Decrypt( btEncrypted );
            fsInput.Close();

            // The decoded bytes are read as UTF-8 text. Text that is not well-formed XML makes
            // LoadXml throw XmlException.
            string strXmlContnet = Encoding.UTF8.GetString( btDecrypted );

            XmlDocument xmlDoc  = new XmlDocument();
            // With XmlResolver set to null, LoadXml does not fetch external DTDs or entities
            // referenced in the decoded text.
            xmlDoc.XmlResolver  = null;
            xmlDoc.LoadXml( strXmlContnet );

            return xmlDoc;
        }
    }
}
