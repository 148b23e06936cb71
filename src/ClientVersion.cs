using System.IO;
using UnityEngine;
using MiniGolfKing.Protocol;

/// <summary>
/// The versions the client holds: the table (resource) version and file name, the asset list
/// version downloaded and the one bundled with the build, the localization file in use, and the
/// server group the resource server named. The table and asset list versions are kept in
/// PlayerPrefs, so a later start asks only for what is newer.
/// </summary>
public static class ClientVersion
{
    /// <summary>
    /// The table version bundled in Resources (Data/table); ResourceManager reads the bundled
    /// table for this version and below.
    /// </summary>
    public const int ATTACHED_RES_VERSION = 4;

    const string PREFS_RES_VERSION = "clientversion_res";
    const string PREFS_RES_FILENAME = "clientversion_resfile";
    const string PREFS_AB_VERSION = "clientversion_ab";

    static int m_ResVersion = ATTACHED_RES_VERSION;
    static string m_ResFileName = string.Empty;
    static int m_ABVersion = -1;
    static int m_AttachABVersion = -1;
    static string m_LocalizationUrl = string.Empty;
    static EServerGroupType m_ServerType;

    /// <summary>
    /// Table version of the cached .refs file named by ResFileName.
    /// </summary>
    public static int ResVersion
    {
        get { return m_ResVersion; }
        set
        {
            m_ResVersion = value;
            PlayerPrefs.SetInt(PREFS_RES_VERSION, value);
        }
    }

    /// <summary>
    /// File name, without extension, of the cached table file.
    /// </summary>
    public static string ResFileName
    {
        get { return m_ResFileName; }
        set
        {
            m_ResFileName = (value != null) ? value : string.Empty;
            PlayerPrefs.SetString(PREFS_RES_FILENAME, m_ResFileName);
        }
    }

    /// <summary>
    /// Version of the cached asset list ({version}.av in the cache folder); -1 when none is cached.
    /// </summary>
    public static int ABVersion
    {
        get { return m_ABVersion; }
        set
        {
            m_ABVersion = value;
            PlayerPrefs.SetInt(PREFS_AB_VERSION, value);
        }
    }

    /// <summary>
    /// Version of the asset list bundled with the build (the Android line of Resources/attached);
    /// -1 when the build bundles none.
    /// </summary>
    public static int AttachABVersion
    {
        get { return m_AttachABVersion; }
    }

    /// <summary>
    /// URL of the localization file applied in this run. Not kept between runs, because the
    /// applied text is not kept either.
    /// </summary>
    public static string LocalizationUrl
    {
        get { return m_LocalizationUrl; }
        set
        {
            m_LocalizationUrl = (value != null) ? value : string.Empty;
        }
    }

    /// <summary>
    /// Server group named by the resource server's reply.
    /// </summary>
    public static EServerGroupType ServerType
    {
        get { return m_ServerType; }
        set { m_ServerType = value; }
    }

    /// <summary>
    /// The server group this client talks to (shown in the option panel).
    /// </summary>
    public static EServerGroupType CurrServer
    {
        get { return m_ServerType; }
    }

    /// <summary>
    /// Reads the stored versions. A stored version whose cached file is gone falls back to what
    /// the build holds, so the file is fetched again.
    /// </summary>
    public static void Initialize()
    {
        string cachePath = string.Format("{0}{1}", Application.temporaryCachePath, Path.DirectorySeparatorChar);

        m_ResVersion = PlayerPrefs.GetInt(PREFS_RES_VERSION, ATTACHED_RES_VERSION);
        m_ResFileName = PlayerPrefs.GetString(PREFS_RES_FILENAME, string.Empty);
        if (m_ResVersion > ATTACHED_RES_VERSION)
        {
            string refsFile = string.Format("{0}{1}{2}", cachePath, m_ResFileName, AssetVersionManager.REFSFILE_EXTENTION);
            if (string.IsNullOrEmpty(m_ResFileName) || !File.Exists(refsFile))
            {
                m_ResVersion = ATTACHED_RES_VERSION;
                m_ResFileName = string.Empty;
            }
        }

        m_ABVersion = PlayerPrefs.GetInt(PREFS_AB_VERSION, -1);
        if (m_ABVersion > 0)
        {
            string avFile = string.Format("{0}{1}{2}", cachePath, m_ABVersion, AssetVersionManager.FILE_EXTENTION);
            if (!File.Exists(avFile))
            {
                m_ABVersion = -1;
            }
        }

        string attached;
        AssetVersionManager.ReadAttachedVersion(out attached);
        if (!int.TryParse(attached, out m_AttachABVersion))
        {
            m_AttachABVersion = -1;
        }
    }
}
