// Stand-in for Unity's WWW download. file:// addresses and plain paths are read at once; http(s)
// addresses are fetched in the background with System.Net.Http (10 s timeout), and a failure sets
// error. isDone tells when it ended; `yield return www` waits for that (CustomYieldInstruction).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public readonly string url;
        volatile bool done;
        string err;
        byte[] data;
        Texture2D tex;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(async () =>
                {
                    try
                    {
                        var response = await client.GetAsync(url);
                        var body = await response.Content.ReadAsByteArrayAsync();
                        if (response.IsSuccessStatusCode) data = body;
                        else err = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    catch (Exception e) { err = e.Message; }
                    done = true;
                });
                return;
            }
            try { data = File.ReadAllBytes(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url); }
            catch (Exception e) { err = e.Message; }
            done = true;
        }

        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>A new texture made with LoadImage from the downloaded bytes (2x2 when they are not an image).</summary>
        public Texture2D texture
        {
            get
            {
                if (tex == null && done)
                {
                    tex = new Texture2D(2, 2);
                    tex.LoadImage(bytes);
                }
                return tex;
            }
        }

        public void Dispose() { }
    }
}
