// Stand-in for the game's cross-marketing server: answers the requests that src/Percent sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace CrossMarketingServer
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that answers /get_marketing_data and /post_cross_click from the
    /// games in games.json, and serves the pictures it names as blank PNGs.
    /// </summary>
    public sealed class MarketingServer : IDisposable
    {
        private const int GamesPerAnswer = 5;

        private readonly List<(int id, string storeUrl)> games = new List<(int id, string storeUrl)>();
        private readonly List<(int id, int toId)> clicks = new List<(int id, int toId)>();
        private HttpListener listener;
        private Thread thread;

        /// <summary>Reads the games from gamesFile, by default games.json next to this assembly.</summary>
        public MarketingServer(string gamesFile = null)
        {
            gamesFile ??= Path.Combine(Path.GetDirectoryName(typeof(MarketingServer).Assembly.Location), "games.json");
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };
            foreach (JsonNode game in JsonNode.Parse(File.ReadAllText(gamesFile), null, options).AsArray())
            {
                games.Add(((int)game["id"], (string)game["store_url"]));
            }
        }

        /// <summary>The server's address, e.g. "http://127.0.0.1:50123/"; set by Start.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>The query of the last /get_marketing_data request, e.g. "?os=android&amp;id=1&amp;country=US".</summary>
        public string LastDataQuery { get; private set; }

        /// <summary>The clicks reported so far, as (id, to_id).</summary>
        public IReadOnlyList<(int id, int toId)> Clicks
        {
            get
            {
                lock (clicks)
                {
                    return clicks.ToArray();
                }
            }
        }

        /// <summary>Starts listening on a free port of 127.0.0.1.</summary>
        public void Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    listener.Start();
                    BaseUrl = "http://127.0.0.1:" + port + "/";
                    break;
                }
                catch (HttpListenerException) when (attempt < 10)
                {
                    listener.Close();
                }
            }

            thread = new Thread(Serve) { IsBackground = true, Name = "CrossMarketingServer" };
            thread.Start();
        }

        /// <summary>Stops the server.</summary>
        public void Dispose()
        {
            if (listener != null && listener.IsListening)
            {
                listener.Close();
            }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception e) when (e is HttpListenerException || e is IOException)
                {
                    // The client went away.
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            var query = context.Request.QueryString;

            if (path == "get_marketing_data")
            {
                LastDataQuery = context.Request.Url.Query;
                Send(context, "application/json", Encoding.UTF8.GetBytes(MarketingData(query["id"])));
            }
            else if (path == "post_cross_click")
            {
                Send(context, "application/json", Encoding.UTF8.GetBytes(Click(query["id"], query["to_id"])));
            }
            else if (path.StartsWith("image/") && path.EndsWith(".png"))
            {
                Send(context, "image/png", BlankPng(Path.GetFileNameWithoutExtension(path)));
            }
            else
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
            }
        }

        private string MarketingData(string idText)
        {
            if (!int.TryParse(idText, out int id))
            {
                return "{\"success\":false}";
            }

            var list = new JsonArray();
            foreach (var game in games)
            {
                if (game.id == id || list.Count == GamesPerAnswer)
                {
                    continue;
                }

                string image = BaseUrl + "image/" + game.id + "/";
                list.Add(new JsonObject
                {
                    ["game_id"] = game.id.ToString(),
                    ["store_url"] = game.storeUrl,
                    ["image_url"] = image + "image.png",
                    ["landscape_url"] = image + "landscape.png",
                    ["icon_url"] = image + "icon.png",
                });
            }

            var answer = new JsonObject
            {
                ["success"] = true,
                ["headTitle"] = BaseUrl + "image/title/head.png",
                ["subTitle"] = BaseUrl + "image/title/sub.png",
                ["marketDataList"] = list,
            };
            return answer.ToJsonString();
        }

        private string Click(string idText, string toIdText)
        {
            if (!int.TryParse(idText, out int id) || !int.TryParse(toIdText, out int toId))
            {
                return "{\"success\":false}";
            }

            lock (clicks)
            {
                clicks.Add((id, toId));
            }
            Console.WriteLine("cross click " + id + " -> " + toId);
            return "{\"success\":true}";
        }

        private static void Send(HttpListenerContext context, string contentType, byte[] body)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>A white RGBA PNG whose size depends on the picture's kind.</summary>
        private static byte[] BlankPng(string kind)
        {
            (int width, int height) = kind switch
            {
                "image" => (4, 6),
                "landscape" => (6, 4),
                "head" => (8, 2),
                "sub" => (8, 1),
                _ => (4, 4),
            };

            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8; // bit depth
            header[9] = 6; // RGBA

            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 4];
                Array.Fill(row, (byte)255, 1, width * 4);
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[12 + data.Length];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            WriteBigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, 4 + data.Length));
            png.Write(chunk);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
