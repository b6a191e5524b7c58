// Part of the stand-in for the Unity engine: WWW (a real HTTP GET in the background) and textures holding PNG bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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

        /// <summary>The PNG bytes kept, or a blank (transparent) PNG of the texture's size.</summary>
        public byte[] EncodeToPNG() => png != null ? (byte[])png.Clone() : BlankPng(m_Width, m_Height);

        static int ReadInt(byte[] d, int at) => (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];

        static byte[] BlankPng(int width, int height)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] d, int at, int v)
        {
            d[at] = (byte)(v >> 24);
            d[at + 1] = (byte)(v >> 16);
            d[at + 2] = (byte)(v >> 8);
            d[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            WriteInt(buf, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            Array.Copy(data, 0, buf, 8, data.Length);
            WriteInt(buf, 8 + data.Length, (int)Crc32(buf, 4, 4 + data.Length));
            s.Write(buf, 0, buf.Length);
        }

        static uint Crc32(byte[] d, int start, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = start; i < start + count; i++)
            {
                crc ^= d[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }
}
