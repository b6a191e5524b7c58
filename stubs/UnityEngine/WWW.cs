// Part of the stand-in for the Unity engine: WWW (a real HTTP GET in the background) and textures holding PNG bytes.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>An HTTP GET started at once. It is seen as done from the next frame on (EngineHost.Frame
    /// waits up to 10 s for the requests in flight), so that runs repeat.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> inFlight = new List<WWW>();

        readonly Task task;
        volatile bool finished;
        bool done;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url)
        {
            this.url = url;
            lock (inFlight) inFlight.Add(this);
            task = Task.Run(() => Fetch(url));
        }

        async Task Fetch(string address)
        {
            try
            {
                using HttpResponseMessage response = await client.GetAsync(address);
                m_Bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            finished = true;
        }

        /// <summary>Waits (up to 10 s) for the requests in flight, then lets the finished ones be seen as done.</summary>
        internal static void Settle()
        {
            WWW[] all;
            lock (inFlight) all = inFlight.ToArray();
            if (all.Length == 0) return;
            var tasks = Array.ConvertAll(all, w => w.task);
            Task.WaitAll(tasks, TimeSpan.FromSeconds(10));
            lock (inFlight)
            {
                foreach (WWW w in all)
                {
                    if (!w.finished) continue;
                    w.done = true;
                    inFlight.Remove(w);
                }
            }
        }

        internal static void DropAll()
        {
            lock (inFlight) inFlight.Clear();
        }

        public string url { get; }
        public bool isDone => done;
        public float progress => done ? 1 : 0;
        /// <summary>Null on success; the message on failure or a non-2xx status.</summary>
        public string error => done ? m_Error : null;
        public byte[] bytes => done ? m_Bytes : new byte[0];
        public string text => done ? Encoding.UTF8.GetString(m_Bytes) : "";

        /// <summary>A new texture made from the bytes (LoadImage).</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { }
    }

    /// <summary>Base of the textures.</summary>
    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    /// <summary>A texture that keeps PNG bytes.</summary>
    public sealed class Texture2D : Texture
    {
        byte[] png;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Keeps the bytes and reads the size from the PNG header; false if they are not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++) if (data[i] != sig[i]) return false;
            m_Width = ReadInt(data, 16);
            m_Height = ReadInt(data, 20);
            png = (byte[])data.Clone();
            return true;
        }

        /// <summary>The PNG bytes kept (none before a LoadImage).</summary>
        public byte[] EncodeToPNG() => png != null ? (byte[])png.Clone() : Array.Empty<byte>();

        static int ReadInt(byte[] d, int at) => (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
    }
}
