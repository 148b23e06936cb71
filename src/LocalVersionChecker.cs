/*
 * Downloads a zipped localization CSV and imports it into the first I2 localization source on a
 * background thread. DownloadLocalFile starts the DownloadLocalization coroutine. On success the
 * bytes go into the static m_srcData, and the Processing thread unzips and imports them. Meanwhile
 * IvkChecking polls every 0.1 seconds until the thread ends. Close stops all of this and destroys
 * the object, whether the run succeeded, failed or got an empty URL.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using I2.Loc;
using System;
using System.Text;
using System.Collections.Generic;

public class LocalVersionChecker : MonoSingleton<LocalVersionChecker>
{
    static readonly string VERSION_INFO = "VersionInfo";
    //======================================================================================================
    //
    // Operate Manager
    //
    //======================================================================================================
    protected override void OnAwake()
    {
        base.OnAwake();

        DontDestroyOnLoad(this);

        m_thread = null;
    }

    /// <summary>
    /// Reads the VersionInfo term as an integer. A missing, non-numeric, zero or negative value
    /// yields 0; for example "12" gives 12 and "-3" gives 0.
    /// </summary>
    int GetLocalVersion()
    {
        int localVersion = 0;

        string term = LocalizationManager.GetTermTranslation(VERSION_INFO);
        int nVersion;
        if (string.IsNullOrEmpty(term) == false && int.TryParse(term, out nVersion))
        {
            if (nVersion > localVersion)
                localVersion = nVersion;
        }

        return localVersion;
    }

    /// <summary>
    /// Stops the polling, the thread and both coroutines, clears the shared buffer, then destroys
    /// the object.
    /// </summary>
    void Close()
    {
        CancelInvoke("IvkChecking");

        if (m_thread != null)
        {
            if (m_thread.IsAlive)
                m_thread.Abort();
            m_thread = null;
        }
        m_srcData = null;

        StopCoroutine("CheckLocalization");
        StopCoroutine("DownloadLocalization");

        Destroy(gameObject);
    }
    public void DownloadLocalFile(string file_url)
    {
        if (string.IsNullOrEmpty(file_url))
        {
            Close();
            return;
        }

        // Localization is initialized first, because Processing waits until at least one source
        // exists.
        LocalizationManager.InitializeIfNeeded();

        // Stopping first makes a repeated call restart the download instead of running two at
        // once.
        StopCoroutine("DownloadLocalization");
        StartCoroutine("DownloadLocalization", file_url);
    }

    IEnumerator DownloadLocalization( string file_url )
    {
        System.Random _rnm = new System.Random();

        // A random query value such as ?t=12345 makes each request URL differ, so a cached copy is
        // not returned.
        string _path = string.Format("{0}?t={1}", file_url, _rnm.Next());

        using ( WWW _www = new WWW( _path ) )
        {
            while ( null != _www && !_www.isDone )
            {
                yield return null;
            }

            if ( string.IsNullOrEmpty( _www.error ) )
            {
                m_srcData = _www.bytes;
                ClientVersion.LocalizationUrl = file_url;

                // 데이터 적용은 쓰래드시킨다.
                m_thread            = new Thread( Processing );
                {
                    m_thread.Priority   = System.Threading.ThreadPriority.BelowNormal;
                }
                // The thread reads the static m_srcData, which is why the bytes are stored before
                // it starts.
                m_thread.Start();

                InvokeRepeating("IvkChecking", 0.0f, 0.1f);
            }
        }
    
        // 다운로드가 실패한 경우 강제로 정리
        if(m_thread == null)
        {
            Close();
        }
    }

    //======================================================================================================
    //
    // Operate Function
    //
    //======================================================================================================
    static byte[] m_srcData = null;
    Thread m_thread = null;

    static void Processing()
    {
        // Unzipping returns null for empty or entry-less data; then nothing is imported and the
        // thread ends at once.
        byte[] temp = Encryption.UnzipDataOneFile(m_srcData);
        if (temp != null)
        {
            string text = Encoding.UTF8.GetString(temp);

            // 쓰레드에서 호출하면 오류가 남.
            // URL 데이터를 지운 것으로 파싱시킨다.
            bool b = true;
            while(b)
            {
                // Spins until a localization source exists, then replaces its terms with the CSV
                // text using comma separators.
                if (0 < LocalizationManager.Sources.Count)
                {
                    LocalizationManager.Sources[0].Import_CSV(string.Empty, text, eSpreadsheetUpdateMode.Replace, ',');
                    break;
                }
            }
        }
    }
    //======================================================================================================
    void IvkChecking()
    {
        // Only a thread that was started and has finished triggers Close; while it runs, each poll
        // does nothing.
        if(m_thread != null && !m_thread.IsAlive)
        {
            Close();
        }
    }
}
