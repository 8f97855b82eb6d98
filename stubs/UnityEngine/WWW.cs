// Stand-in for the Unity engine's WWW: fetches an http(s) or file URL for real on a background
// task. A coroutine that yields it resumes when it is done. A URL it cannot fetch (a null one
// included) ends with `error` set and empty text. The env var WWW_HOST_MAP
// ("host=http://127.0.0.1:PORT;host2=...") sends a listed host's URLs to another base URL, keeping
// the path and query.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IEnumerator, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly Task task;
        private byte[] data = new byte[0];
        private string failure;

        public WWW(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                failure = "URL is null or empty";
                task = Task.CompletedTask;
                return;
            }
            task = Task.Run(() => Fetch(url));
        }

        private async Task Fetch(string url)
        {
            try
            {
                Uri uri = Map(new Uri(url));
                if (uri.IsFile)
                {
                    data = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                {
                    failure = "Unsupported URL: " + url;
                    return;
                }
                using (HttpResponseMessage response = await client.GetAsync(uri).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                data = new byte[0];
                failure = e.Message;
            }
        }

        private static Uri Map(Uri uri)
        {
            string map = Environment.GetEnvironmentVariable("WWW_HOST_MAP");
            if (string.IsNullOrEmpty(map) || uri.IsFile) return uri;
            foreach (string entry in map.Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0 || !string.Equals(entry.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                string baseUrl = entry.Substring(eq + 1).Trim().TrimEnd('/');
                return new Uri(baseUrl + uri.PathAndQuery);
            }
            return uri;
        }

        public bool isDone { get { return task.IsCompleted; } }

        public string error { get { return isDone ? failure : null; } }

        public string text
        {
            get
            {
                if (!isDone || failure != null) return "";
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        // Images are not decoded here: a blank texture of the PNG's size (8x8 for anything else).
        public Texture2D texture
        {
            get
            {
                byte[] d = isDone && failure == null ? data : new byte[0];
                bool png = d.Length >= 24 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G';
                if (!png) return new Texture2D(8, 8);
                return new Texture2D(BigEndian(d, 16), BigEndian(d, 20));
            }
        }

        private static int BigEndian(byte[] d, int at) { return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]; }

        // "%XX" escapes and '+' for a space.
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

        // Lets go of the downloaded bytes.
        public void Dispose() { data = new byte[0]; }

        object IEnumerator.Current { get { return null; } }

        bool IEnumerator.MoveNext() { return !isDone; }

        void IEnumerator.Reset() { }
    }
}
