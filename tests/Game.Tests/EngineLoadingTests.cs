// Rules of the engine stand-in that the game's loading rests on: a request goes to GAME_SERVER and
// finishes on a later frame; a single scene load replaces the non-persistent objects; a bundle zip
// gives its text asset.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class EngineLoadingTests
    {
        /// <summary>
        /// Fetcher counts its own Updates, so sentAt and doneAt record the frame the request was
        /// made on and the frame it completed on.
        /// </summary>
        private class Fetcher : MonoBehaviour
        {
            public int frame;
            public int sentAt = -1;
            public int doneAt = -1;
            public string text;

            private void Update()
            {
                frame++;
            }

            public IEnumerator Fetch(string url, WWWForm form)
            {
                sentAt = frame;
                WWW www = new WWW(url, form);
                // Yielding the WWW suspends the coroutine until the request completes; the text is
                // read only after that.
                yield return www;
                text = www.text;
                doneAt = frame;
            }
        }

        [Fact]
        public void FormPostGoesToGameServerAndFinishesOnALaterFrame()
        {
            EngineLoop.Reset();
            // Binding port 0 on the loopback lets the system pick a free port; the probe is
            // stopped at once so HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string seen = null;
            using (HttpListener server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // Handles the first request only, on a listener thread: it records the method,
                // path with query, content type and body into seen, then answers with a fixed JSON
                // body.
                server.BeginGetContext(result =>
                {
                    HttpListenerContext context = server.EndGetContext(result);
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    seen = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " "
                        + context.Request.ContentType + " " + body;
                    byte[] answer = Encoding.UTF8.GetBytes("{\"res\":0}");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }, null);
                // The previous value is kept and restored in finally, so later tests see the
                // environment as before.
                string old = Environment.GetEnvironmentVariable("GAME_SERVER");
                Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
                try
                {
                    Fetcher fetcher = new GameObject("fetcher").AddComponent<Fetcher>();
                    WWWForm form = new WWWForm();
                    form.AddField("jsondata", "{\"a\":1}");
                    // The URL names another host; the assertion on seen shows the request reached
                    // the GAME_SERVER address with this path and query kept.
                    fetcher.StartCoroutine(fetcher.Fetch("http://api.game.example/user/login.php?v=2", form));
                    Stopwatch clock = Stopwatch.StartNew();
                    // Frames are pumped with a short sleep because the answer arrives on another
                    // thread; the ten-second cap keeps a lost request from hanging the test.
                    while (fetcher.doneAt < 0 && clock.Elapsed.TotalSeconds < 10)
                    {
                        EngineLoop.Frame();
                        Thread.Sleep(5);
                    }
                    Assert.Equal("{\"res\":0}", fetcher.text);
                    Assert.True(fetcher.doneAt > fetcher.sentAt);
                    // The form field is sent URL-encoded, with braces, quotes and the colon
                    // percent-escaped.
                    Assert.Equal("POST /user/login.php?v=2 application/x-www-form-urlencoded jsondata=%7B%22a%22%3A1%7D", seen);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("GAME_SERVER", old);
                }
            }
        }

        [Fact]
        public void SingleSceneLoadReplacesNonPersistentObjects()
        {
            EngineLoop.Reset();
            Scenes.Register("TestSceneB", () => Scenes.NewRoot("b-root"));
            GameObject old = new GameObject("old");
            GameObject kept = new GameObject("kept");
            UnityEngine.Object.DontDestroyOnLoad(kept);
            // The load takes effect on a later frame. After two frames, old is gone, kept survives
            // through DontDestroyOnLoad, and the registered builder has made b-root.
            SceneManager.LoadScene("TestSceneB");
            EngineLoop.Frame();
            EngineLoop.Frame();
            Assert.True(old == null);
            Assert.True(kept != null);
            Assert.NotNull(GameObject.Find("b-root"));
            Assert.Equal("TestSceneB", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BundleZipGivesItsTextAsset()
        {
            EngineLoop.Reset();
            // A unique name per run keeps repeated or parallel runs from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), "bundle-" + Guid.NewGuid().ToString("N"));
            using (ZipArchive zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                // The entry's folder and .bytes extension are not part of the asset's name:
                // Contains and LoadAsset use just "masterdata".
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("data/masterdata.bytes").Open()))
                {
                    writer.Write("hello");
                }
            }
            try
            {
                AssetBundle bundle = AssetBundle.LoadFromFile(path);
                Assert.True(bundle.Contains("masterdata"));
                Assert.Equal("hello", bundle.LoadAsset<TextAsset>("masterdata").text);
                // The bundle is unloaded before the finally block deletes its zip file.
                bundle.Unload(true);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
