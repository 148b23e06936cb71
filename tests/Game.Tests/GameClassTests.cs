using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's own classes that the first commit was missing: downloads, billing, game time,
    /// assets and the stored versions.
    /// </summary>
    public class GameClassTests : IDisposable
    {
        public GameClassTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        [Fact]
        public void WWWManagerDeliversAServedFileToEveryCallerOfTheSameUrlFromOneDownload()
        {
            using (FileHost host = new FileHost("/list.txt", "1,maps,3"))
            {
                WWWManager manager = new GameObject("www").AddComponent<WWWManager>();
                string url = host.BaseUrl + "/list.txt";
                WWWManager.WWWObject first = null;
                WWWManager.WWWObject second = null;
                // Both requests are queued in the same frame, before any step runs, so the manager
                // has to join the second caller to the first download; the single request on the
                // host and the shared WWWObject show that it did.
                manager.LoadWWWAsync(url, data => first = data);
                manager.LoadWWWAsync(url, data => second = data);

                StepUntil(() => first != null && second != null);

                Assert.True(WWWManager.IsSuccessWWWObject(first));
                Assert.Equal("1,maps,3", first.www.text);
                Assert.Same(first, second);
                Assert.Equal(1, host.RequestCount);
            }
        }

        [Fact]
        public void WWWManagerReportsAMissingFileOnceAsAFailure()
        {
            using (FileHost host = new FileHost("/list.txt", "1,maps,3"))
            {
                WWWManager manager = new GameObject("www").AddComponent<WWWManager>();
                int calls = 0;
                WWWManager.WWWObject result = null;
                // The host answers 404 Not Found for every path except /list.txt.
                manager.LoadWWWAsync(host.BaseUrl + "/missing.txt", data => { calls++; result = data; });

                StepUntil(() => result != null);
                // Five more frames after the first result give any repeated callback time to run,
                // so a count of 1 shows the failure is reported exactly once.
                Engine.Step(5);

                Assert.Equal(1, calls);
                Assert.False(WWWManager.IsSuccessWWWObject(result));
            }
        }

        [Fact]
        public void InAppManagerReportsAFailedPurchaseWhenTheStoreAnswersUnpaid()
        {
            InAppManager manager = new GameObject("inapp").AddComponent<InAppManager>();
            // Billing is started for one product id, and the test steps frames until IsAvailable
            // turns true before it buys anything.
            manager.Init(new[] { "coin_pack" });
            StepUntil(() => manager.IsAvailable);

            bool? result = null;
            bool canceled = false;
            InAppManager.PurchasedProductInfo info = null;
            // The handler records the result, the product info and the canceled flag; the error
            // text and error code are ignored in this test.
            InAppManager.PurchaseCompleteDelegate onPurchase = (ok, data, error, isCanceled, code) =>
            {
                result = ok;
                info = data;
                canceled = isCanceled;
            };
            // The event is static, so the handler is removed in finally; left attached, it would
            // outlive this test and keep writing to these locals.
            InAppManager.OnPurchaseCompleteEvent += onPurchase;
            try
            {
                manager.PurchaseItem("coin_pack", "payload", string.Empty);
                StepUntil(() => result != null);

                Assert.False(result.Value);
                Assert.Null(info);
                Assert.True(canceled);
                Assert.Empty(manager.GetPurchasedList());
            }
            finally
            {
                InAppManager.OnPurchaseCompleteEvent -= onPurchase;
            }
        }

        [Fact]
        public void InAppManagerFailsAPurchaseAtOnceBeforeBillingIsAvailable()
        {
            InAppManager manager = new GameObject("inapp").AddComponent<InAppManager>();
            int errorCode = 0;
            InAppManager.PurchaseCompleteDelegate onPurchase = (ok, data, error, isCanceled, code) => errorCode = code;
            InAppManager.OnPurchaseCompleteEvent += onPurchase;
            try
            {
                // Init is never called, so billing is not available; no frame is stepped, so the
                // handler must run inside PurchaseItem itself and receive error code 3.
                manager.PurchaseItem("coin_pack", "payload", string.Empty);

                Assert.Equal(3, errorCode);
            }
            finally
            {
                InAppManager.OnPurchaseCompleteEvent -= onPurchase;
            }
        }

        [Fact]
        public void TimeHelperPauseStopsGameTimeAndResumeBringsBackTheSlowMotion()
        {
            try
            {
                TimeHelper.SlowTime(0.5f);
                TimeHelper.Pause();
                // A second Pause must not replace the saved slow-motion scale of 0.5 with the
                // paused scale of 0; otherwise Resume below would bring back 0 instead of 0.5.
                TimeHelper.Pause();
                float pausedAt = TimeHelper.time;
                // Ten frames pass while paused; DurationTime from the moment of the pause staying
                // at 0 shows game time does not advance at scale 0.
                Engine.Step(10);

                Assert.Equal(0f, TimeHelper.timeScale);
                Assert.Equal(0f, TimeHelper.DurationTime(pausedAt));

                TimeHelper.Resume();
                Assert.Equal(0.5f, TimeHelper.timeScale);
            }
            finally
            {
                TimeHelper.NormalTime();
            }
        }

        [Fact]
        public void TimeHelperEndingSlowMotionWhilePausedWaitsForResume()
        {
            try
            {
                TimeHelper.SlowTime(0.25f);
                TimeHelper.Pause();
                // While paused, NormalTime only sets 1 as the scale to return to; timeScale stays
                // 0 until Resume applies it.
                TimeHelper.NormalTime();

                Assert.Equal(0f, TimeHelper.timeScale);
                TimeHelper.Resume();
                Assert.Equal(1f, TimeHelper.timeScale);
            }
            finally
            {
                TimeHelper.NormalTime();
            }
        }

        [Fact]
        public void AssetManagerLoadsAnObjectFromResourcesWhenNoBundleNamesIt()
        {
            string oldFolder = Resources.folder;
            string folder = Path.Combine(Path.GetTempPath(), "assettest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "AssetBundles", "balls"));
            // The test expects the name balls#Gold to resolve to this file,
            // AssetBundles/balls/Gold.prefab under Resources.folder, because type None names no
            // bundle.
            File.WriteAllText(Path.Combine(folder, "AssetBundles", "balls", "Gold.prefab"), "Transform\n");
            Resources.folder = folder;
            try
            {
                AssetManager manager = new GameObject("assets").AddComponent<AssetManager>();
                UnityEngine.Object asGameObject = null;
                // Starts non-null so that the null check below shows GetImage called its callback
                // with null, not that it never called it.
                UnityEngine.Object asImage = new GameObject("unset");
                // No frame is stepped before the asserts, so both loads are expected to call back
                // within the call itself.
                manager.GetGameObject(CommonDefine.AssetBundleObjectTypes.None, "balls#Gold", (isDefault, name, obj) => asGameObject = obj, AssetManager.SAVE_FLAG_GLOBAL, false);
                manager.GetImage(CommonDefine.AssetBundleObjectTypes.None, "balls#Gold", (isDefault, name, obj) => asImage = obj, AssetManager.SAVE_FLAG_GLOBAL, false);

                Assert.IsType<GameObject>(asGameObject);
                // The loaded asset is a GameObject, not an image, so GetImage hands back null.
                Assert.Null(asImage);
            }
            finally
            {
                Resources.folder = oldFolder;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ClientVersionKeepsTheStoredTableVersionOnlyWhileItsFileIsCached()
        {
            string oldPrefs = PlayerPrefs.filePath;
            string prefs = Path.Combine(Path.GetTempPath(), "prefstest-" + Guid.NewGuid().ToString("N") + ".json");
            string fileName = "tables-" + Guid.NewGuid().ToString("N");
            // The cached table file that Initialize looks for: temporaryCachePath, then the stored
            // file name, then the .refs extension constant.
            string refsFile = Path.Combine(Application.temporaryCachePath, fileName + AssetVersionManager.REFSFILE_EXTENTION);
            PlayerPrefs.filePath = prefs;
            try
            {
                File.WriteAllText(refsFile, "x");
                // Any version other than ATTACHED_RES_VERSION works here; the +3 only makes kept
                // and reset values tell apart.
                ClientVersion.ResVersion = ClientVersion.ATTACHED_RES_VERSION + 3;
                ClientVersion.ResFileName = fileName;
                PlayerPrefs.filePath = prefs;   // read back from the file, as a later start would

                // refsFile exists, so Initialize keeps the stored version and file name.
                ClientVersion.Initialize();
                Assert.Equal(ClientVersion.ATTACHED_RES_VERSION + 3, ClientVersion.ResVersion);
                Assert.Equal(fileName, ClientVersion.ResFileName);

                File.Delete(refsFile);
                // With the cached file gone, Initialize falls back to ATTACHED_RES_VERSION and an
                // empty file name.
                ClientVersion.Initialize();
                Assert.Equal(ClientVersion.ATTACHED_RES_VERSION, ClientVersion.ResVersion);
                Assert.Equal(string.Empty, ClientVersion.ResFileName);
            }
            finally
            {
                // File.Delete does nothing when the file is already gone, as it is after the
                // delete above.
                File.Delete(refsFile);
                PlayerPrefs.filePath = oldPrefs;
                File.Delete(prefs);
            }
        }

        /// <summary>Runs frames until the condition holds, for at most 10 s of real time.</summary>
        static void StepUntil(Func<bool> condition)
        {
            // The limit is wall-clock time rather than a frame count because downloads finish on
            // other threads; the 1 ms sleep gives those threads time between frames.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < end)
            {
                Engine.Step();
                Thread.Sleep(1);
            }
            // Checks once more after the loop, so a timeout fails the test instead of returning
            // quietly.
            Assert.True(condition());
        }

        /// <summary>Serves one text file over HTTP on a free loopback port and counts requests.</summary>
        sealed class FileHost : IDisposable
        {
            /// <summary>
            /// Port 0 lets the operating system pick a free port; BaseUrl reads the chosen port
            /// from LocalEndpoint once the listener has started.
            /// </summary>
            readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
            readonly string m_path;
            readonly byte[] m_body;
            /// <summary>
            /// Incremented on connection tasks with Interlocked and read with Volatile.Read, so the
            /// test thread sees every count.
            /// </summary>
            int m_requestCount;

            public FileHost(string path, string text)
            {
                m_path = path;
                m_body = Encoding.UTF8.GetBytes(text);
                m_listener.Start();
                // The accept loop runs on the thread pool for the life of the host; connections
                // that arrive before it first calls Accept wait in the listener's backlog.
                Task.Run(Serve);
            }

            public string BaseUrl
            {
                get { return "http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port; }
            }

            public int RequestCount
            {
                get { return Volatile.Read(ref m_requestCount); }
            }

            async Task Serve()
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = await m_listener.AcceptTcpClientAsync();
                        // Each connection is answered on its own task, so two requests made at the
                        // same moment do not wait on each other.
                        _ = Task.Run(() => Answer(client));
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            }

            void Answer(TcpClient client)
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine() ?? string.Empty;
                    // Reads and drops header lines up to the blank line that ends them, so the
                    // reply is sent only after the client has finished its request.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    // Every connection that gets here is counted, whether its path is found or
                    // not.
                    Interlocked.Increment(ref m_requestCount);

                    string[] parts = requestLine.Split(' ');
                    // For GET /list.txt?v=2 HTTP/1.1, parts[1] is /list.txt?v=2 and cutting at ?
                    // leaves /list.txt; a request line with no space gives an empty path, which is
                    // answered 404.
                    string path = parts.Length > 1 ? parts[1].Split('?')[0] : string.Empty;
                    bool found = path == m_path;
                    byte[] body = found ? m_body : new byte[0];
                    // Content-Length and Connection: close tell the client where the body ends; a
                    // 404 is sent with an empty body of length 0.
                    string head = string.Format("HTTP/1.1 {0}\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
                        found ? "200 OK" : "404 Not Found", body.Length);
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(body, 0, body.Length);
                }
            }

            public void Dispose()
            {
                // Stopping the listener makes the pending AcceptTcpClientAsync throw, which ends
                // Serve through its catch block.
                m_listener.Stop();
            }
        }
    }
}
