// Stand-in for Unity's UnityEngine.WWW: a real HTTP GET (or a form POST) with .NET's own client on a
// background task; GAME_SERVER redirects it (see WebTransport). Like Unity's, isDone turns true once the
// answer is in, and a coroutine that yields the WWW resumes on a later frame. texture is a blank texture of
// the picture's size, audioClip a blank clip; assetBundle reads the body as a stand-in bundle (a zip archive).
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string url;
        private readonly Task<WebResult> task;
        private AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            task = WebTransport.Send("GET", url, null, null);
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = WebTransport.Send("POST", url, form.data, form.headers);
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        private WebResult Result
        {
            get { return isDone ? task.Result : null; }
        }

        public string error
        {
            get { return Result == null ? null : Result.Error; }
        }

        public byte[] bytes
        {
            get { return Result == null ? new byte[0] : Result.Bytes; }
        }

        public string text
        {
            get
            {
                byte[] data = bytes;
                int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, start, data.Length - start);
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return Result == null ? new Dictionary<string, string>() : Result.Headers; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && isDone && Result.Error == null)
                {
                    bundle = AssetBundle.LoadFromMemory(bytes);
                }
                return bundle;
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D texture = (Texture2D)Placeholders.Create(typeof(Texture2D), url);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        public AudioClip audioClip
        {
            get { return (AudioClip)Placeholders.Create(typeof(AudioClip), url); }
        }

        public void Dispose()
        {
        }
    }
}
