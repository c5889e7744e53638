// Stand-in for the app's servers, on 127.0.0.1: serves its data/ folder (with its own address put into the text it
// serves), story pages by their arid number, audio files of the length data/audio.json gives, and the Naviga
// subscriptions API answering from data/naviga/users.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SelraRa.StandInServer
{
    public sealed class StandInServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataFolder;
        readonly CancellationTokenSource stop = new CancellationTokenSource();

        /// <summary>Every request served, "METHOD path" (tests read it).</summary>
        public readonly List<string> Requests = new List<string>();

        public string BaseUrl { get; }

        /// <param name="preferredPort">The port to listen on if it is free (so saved URLs stay valid); else any free one.</param>
        public StandInServer(string dataFolder = null, int preferredPort = 0)
        {
            this.dataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data");
            foreach (var port in new[] { preferredPort, FreePort(), FreePort() }.Where(p => p > 0))
            {
                try
                {
                    listener.Prefixes.Clear();
                    listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                    listener.Start();
                    BaseUrl = $"http://127.0.0.1:{port}";
                    break;
                }
                catch (HttpListenerException) { }
            }
            Task.Run(Serve);
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task Serve()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            lock (Requests) Requests.Add(request.HttpMethod + " " + path);
            try
            {
                if (path.StartsWith("/naviga/", StringComparison.OrdinalIgnoreCase) && request.HttpMethod == "POST")
                {
                    string body;
                    using (var reader = new StreamReader(request.InputStream)) body = reader.ReadToEnd();
                    WriteText(response, "application/json", Naviga(path.Substring(8), body, request.Headers["Authorization"]));
                    return;
                }
                if (path.StartsWith("/audio/"))
                {
                    var seconds = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "audio.json"))).Value<int?>(Path.GetFileName(path));
                    if (seconds == null) { NotFound(response); return; }
                    // The body is zero bytes, not MP3 frames, sized at 128 kbit/s (16,000 bytes a
                    // second): 60 seconds gives 960,000 bytes, and a HEAD request gets only that
                    // length.
                    var length = seconds.Value * 128000L / 8;
                    response.ContentType = "audio/mpeg";
                    response.ContentLength64 = length;
                    if (request.HttpMethod != "HEAD")
                    {
                        var chunk = new byte[64 * 1024];
                        for (long sent = 0; sent < length; sent += chunk.Length)
                            response.OutputStream.Write(chunk, 0, (int)Math.Min(chunk.Length, length - sent));
                    }
                    response.Close();
                    return;
                }
                var story = Regex.Match(path, @"arid-(\d+)\.html$");
                var file = story.Success ? Path.Combine(dataFolder, "stories", story.Groups[1].Value + ".html") : Path.Combine(dataFolder, path.TrimStart('/'));
                if (!File.Exists(file) || !Path.GetFullPath(file).StartsWith(Path.GetFullPath(dataFolder))) { NotFound(response); return; }
                var type = ContentType(file);
                if (type.StartsWith("image/"))
                {
                    var bytes = File.ReadAllBytes(file);
                    response.ContentType = type;
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                    response.Close();
                    return;
                }
                var text = File.ReadAllText(file);
                // every story page ends with what its web view was handed: consent, Permutive data and user agent
                if (story.Success) text = text.Replace("</body>", File.ReadAllText(Path.Combine(dataFolder, "stories", "reader.html")) + "</body>");
                WriteText(response, type, text.Replace("{{base}}", BaseUrl).Replace("{{user-agent}}", request.UserAgent));
            }
            catch (Exception e)
            {
                try
                {
                    response.StatusCode = 500;
                    WriteText(response, "text/plain", e.Message);
                }
                catch (Exception) { }
            }
        }

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".json": return "application/json";
                case ".xml": return "application/rss+xml";
                case ".html": return "text/html; charset=utf-8";
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                default: return "text/plain";
            }
        }

        static void NotFound(HttpListenerResponse response)
        {
            response.StatusCode = 404;
            WriteText(response, "text/plain", "not found");
        }

        static void WriteText(HttpListenerResponse response, string type, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.ContentType = type;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        // ---- Naviga ----

        sealed class NavigaUser
        {
            public string LoginName { get; set; }
            public string Password { get; set; }
            public string CustomerRegistrationId { get; set; }
            public List<string> Entitlements { get; set; } = new List<string>();
        }

        string Naviga(string operation, string body, string authorization)
        {
            var request = JObject.Parse(string.IsNullOrWhiteSpace(body) ? "{}" : body);
            var users = JsonConvert.DeserializeObject<List<NavigaUser>>(File.ReadAllText(Path.Combine(dataFolder, "naviga", "users.json")));
            if (string.IsNullOrEmpty(authorization))
                return Envelope(401, null, "Missing authorization.", "Unauthorized");
            NavigaUser ByLogin() => users.FirstOrDefault(u => string.Equals(u.LoginName, request.Value<string>("LoginName"), StringComparison.OrdinalIgnoreCase));
            switch (operation.ToLowerInvariant())
            {
                case "authenticate":
                    {
                        var user = ByLogin();
                        if (user == null || user.Password != request.Value<string>("Password"))
                            return Envelope(200, new { Authenticated = false, CustomerRegistrationId = (string)null }, "The email or password you entered is incorrect.", "InvalidCredentials");
                        return Envelope(200, new { Authenticated = true, user.CustomerRegistrationId }, null, null);
                    }
                case "digitalaccess":
                    {
                        var user = users.FirstOrDefault(u => u.CustomerRegistrationId == request.Value<string>("CustomerRegistrationId"));
                        if (user == null) return Envelope(404, new { IsAuthorized = false, AccessLevel = "None" }, "Unknown customer.", "NotFound");
                        var authorized = user.Entitlements.Contains(request.Value<string>("EntitlementCode") ?? "");
                        return Envelope(200, new { IsAuthorized = authorized, AccessLevel = authorized ? "Full" : "None" }, null, null);
                    }
                case "forgotpassword":
                    {
                        var user = ByLogin();
                        if (user == null) return Envelope(200, new { PasswordResetLinkSent = false }, "No account was found for that email.", "NotFound");
                        return Envelope(200, new { PasswordResetLinkSent = true }, null, null);
                    }
            }
            return Envelope(404, null, "Unknown operation " + operation, "NotFound");
        }

        static string Envelope(int code, object result, string error, string errorCode) => JsonConvert.SerializeObject(new
        {
            Code = code,
            Errors = error == null ? new object[0] : new object[] { new { Message = error, Code = errorCode, Type = new { Id = 1, Code = errorCode }, ErrorSource = "StandIn" } },
            Result = result,
            SessionId = Guid.NewGuid().ToString("N"),
            RequestId = Guid.NewGuid().ToString("N")
        });

        public void Dispose()
        {
            stop.Cancel();
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
        }
    }
}
