/*
 * Unpacks the first entry of an in-memory zip archive into a byte array using the Ionic.Zip
 * (DotNetZip) library.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using Ionic.Zip;



public class Encryption {

    public Encryption () {
    }



    public static byte[] UnzipDataOneFile (byte[] data) {
        if (data == null || data.Length == 0) {
            return null;
        }

        MemoryStream ms = new MemoryStream(data);
        byte[] temp = null;
        // Null or empty input and an archive with no entries both return null. Only the first
        // entry is extracted; any later entries are ignored.
        using (ZipFile zip = ZipFile.Read(ms)) {
            IEnumerator<ZipEntry> emu = zip.Entries.GetEnumerator();
            if (emu.MoveNext() == false) {
                return null;
            }
            ZipEntry e = emu.Current;
            MemoryStream fs = new MemoryStream();
            e.Extract(fs);

            temp = fs.ToArray();
        }
        return temp;
    }
}
