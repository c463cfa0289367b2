// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP exchange (HttpClient), done by the frame after the request.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get { return new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result; }
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        static readonly List<WWW> pending = new List<WWW>();

        readonly Task task;
        bool done;
        byte[] body = new byte[0];
        string err;
        Texture2D tex;

        public string url { get; private set; }

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            HttpContent content = null;
            if (form != null)
            {
                content = new ByteArrayContent(form.data);
                content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            task = Fetch(url, content);
            lock (pending) pending.Add(this);
        }

        async Task Fetch(string url, HttpContent content)
        {
            try
            {
                HttpResponseMessage r = content == null ? await client.GetAsync(url).ConfigureAwait(false)
                    : await client.PostAsync(url, content).ConfigureAwait(false);
                body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
        }

        // Called at the start of each frame: requests made before it are finished.
        internal static void CompletePending()
        {
            WWW[] list;
            lock (pending) { list = pending.ToArray(); pending.Clear(); }
            foreach (WWW w in list) { w.task.Wait(); w.done = true; }
        }

        internal static void Reset() { lock (pending) pending.Clear(); }

        public bool isDone { get { return done; } }
        /// <summary>
        /// This stub reports only 0 or 1, unlike Unity, whose progress rises through the download.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }

        public Texture2D texture
        {
            get
            {
                // This stub does not build the texture from the downloaded bytes, unlike Unity,
                // which decodes the response image.
                if (tex == null) tex = (Texture2D)Resources.Placeholder(typeof(Texture2D), url);
                return tex;
            }
        }

        /// <summary>
        /// This stub's Dispose does nothing, unlike Unity, which aborts a running request and frees
        /// it.
        /// </summary>
        public void Dispose() { }
    }
}
