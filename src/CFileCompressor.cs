/*
 * Packs a folder's .ref and .sch files into a password-protected zip archive and reads such
 * archives back. Reading either writes each entry as a text file under the application's base
 * directory or returns a map from entry name to decoded text. Writing and all three reading paths
 * set the same password, so archives round-trip only between these methods. CompressFiles lets
 * exceptions escape, while the extract methods catch every exception and return false.
 * GetExtractPath decides where ExtractToFiles places each entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
public static class CFileCompressor
{
    /// <summary>
    /// The archive is created or overwritten before the folder is checked. False comes back only
    /// when the folder holds no files at all, so a folder with only other extensions returns true
    /// and an archive with no entries.
    /// </summary>
    public static bool CompressFiles(string strFolderPath, string strCompressFilePath)
    {
        using (FileStream ShadowFile = File.Create(strCompressFilePath))
        {
            using (ZipOutputStream ShadowStream = new ZipOutputStream(ShadowFile))
            {
                //for encrypt zip file.
                ShadowStream.Password = "ZIP_PASSWORD_PLACEHOLDER";

                // Only the folder's top level is listed; subfolders are not searched.
                string[] strArrFiles = Directory.GetFiles(strFolderPath);

                if (strArrFiles.Length <= 0)
                {
                    return false;
                }

                foreach (string strFile in strArrFiles)
                {
                    // The comparison is case-sensitive, so "Data.REF" is skipped.
                    if (Path.GetExtension(strFile) != ".ref" && Path.GetExtension(strFile) != ".sch")
                    {
                        continue;
                    }

                    var shadowFileInfo = new FileInfo(strFile);
                    // Entries carry only the file name, so the archive is flat and the extract
                    // methods key on this name.
                    var shadowEntry = new ZipEntry(Path.GetFileName(strFile))
                    {
                        DateTime = shadowFileInfo.LastWriteTime,
                        Size = shadowFileInfo.Length,
                    };

                    // PutNextEntry must come before the Write, and CloseEntry finishes the entry
                    // before the next one starts.
                    ShadowStream.PutNextEntry(shadowEntry);

                    // The whole file is buffered in memory and written in one call.
                    byte[] bytesFile = new byte[shadowFileInfo.Length];

                    using (FileStream shadowFileSteam = File.OpenRead(strFile))
                    {
                        shadowFileSteam.Read(bytesFile, 0, bytesFile.Length);
                    }

                    ShadowStream.Write(bytesFile, 0, bytesFile.Length);
                    ShadowStream.CloseEntry();
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Each entry is decoded as text and written under the application's base directory, replacing
    /// any file of the same name. The archive is deleted only after every entry is handled. Any
    /// exception, such as a missing subfolder for an entry's path, returns false before the delete,
    /// so the archive stays.
    /// </summary>
    public static bool ExtractToFiles(string strCompressFilePath)
    {
        try
        {
            using (FileStream ShadowFile = File.OpenRead(strCompressFilePath))
            {
                using (var ShadowZipFile = new ZipFile(ShadowFile))
                {
                    ShadowZipFile.Password = "ZIP_PASSWORD_PLACEHOLDER";

                    foreach (ZipEntry shadowEntry in ShadowZipFile)
                    {
                        if (!shadowEntry.IsFile)
                        {
                            continue;
                        }

                        using (var ShadowStream = ShadowZipFile.GetInputStream(shadowEntry))
                        {
                            using (var ShadowRader = new StreamReader(ShadowStream))
                            {
                                string strTargetPath = GetExtractPath(AppDomain.CurrentDomain.BaseDirectory, shadowEntry.Name);

                                // An entry whose path resolves outside the base directory is
                                // skipped without failing the call.
                                if (strTargetPath == null)
                                {
                                    continue;
                                }

                                File.WriteAllText(strTargetPath, ShadowRader.ReadToEnd());
                            }
                        }
                    }
                }

                File.Delete(strCompressFilePath);
            }

            return true;

        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Appending the separator makes the prefix test match whole folder names. With base "C:\app",
    /// entry "a.ref" gives "C:\app\a.ref", which is returned. Entry "..\x.ref" resolves to
    /// "C:\x.ref" and yields null. A sibling "C:\app2\..." also fails because it lacks "C:\app\".
    /// </summary>
    private static string GetExtractPath(string strBaseDirectory, string strEntryName)
    {
        string strBase = Path.GetFullPath(strBaseDirectory);
        if (!strBase.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
        {
            strBase += Path.DirectorySeparatorChar;
        }

        string strFullPath = Path.GetFullPath(Path.Combine(strBase, strEntryName));
        return strFullPath.StartsWith(strBase, StringComparison.Ordinal) ? strFullPath : null;
    }

    /// <summary>
    /// Keys are entry names without extension, so "Items.ref" becomes "Items". If "Items.sch" is
    /// also present, Add throws, and the method returns false. The out dictionary keeps the entries
    /// added before the failure.
    /// </summary>
    public static bool ExtractToDataStrings(string strCompressFilePath, out Dictionary<string, string> DicRefTableDataString)
    {
        DicRefTableDataString = new Dictionary<string, string>();

        try
        {
            using (FileStream ShadowFile = File.OpenRead(strCompressFilePath))
            {
                using (var ShadowZipFile = new ZipFile(ShadowFile))
                {
                    ShadowZipFile.Password = "ZIP_PASSWORD_PLACEHOLDER";

                    foreach (ZipEntry shadowEntry in ShadowZipFile)
                    {
                        if (!shadowEntry.IsFile)
                        {
                            continue;
                        }

                        using (var ShadowStream = ShadowZipFile.GetInputStream(shadowEntry))
                        {
                            using (var ShadowRader = new StreamReader(ShadowStream))
                            {
                                string strTableName = Path.GetFileNameWithoutExtension(shadowEntry.Name);
                                string strDataString = ShadowRader.ReadToEnd();

                                DicRefTableDataString.Add(strTableName, strDataString);
                            }
                        }
                    }
                }
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Behaves like the path overload but reads the archive from the given bytes, and no file is
    /// opened or deleted.
    /// </summary>
    public static bool ExtractToDataStrings(byte[] Datas, out Dictionary<string, string> DicRefTableDataString)
    {
        DicRefTableDataString = new Dictionary<string, string>();

        try
        {
            using (MemoryStream ShadowMemory = new MemoryStream(Datas))
            {
                using (ZipFile ShadowZipFile = new ZipFile(ShadowMemory))
                {
                    ShadowZipFile.Password = "ZIP_PASSWORD_PLACEHOLDER";

                    foreach (ZipEntry shadowEntry in ShadowZipFile)
                    {
                        if (!shadowEntry.IsFile)
                        {
                            continue;
                        }

                        using (var ShadowStream = ShadowZipFile.GetInputStream(shadowEntry))
                        {
                            using (var ShadowRader = new StreamReader(ShadowStream))
                            {
                                string strTableName = Path.GetFileNameWithoutExtension(shadowEntry.Name);
                                string strDataString = ShadowRader.ReadToEnd();

                                DicRefTableDataString.Add(strTableName, strDataString);
                            }
                        }
                    }
                }
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
