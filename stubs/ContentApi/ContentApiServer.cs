// Stand-in for the remote content API: a small HTTP server on loopback that keeps its users,
// tokens, folders and files in memory. It serves the OAuth2 token endpoint under /oauth2, the
// content API under /2.0 and uploads under /upload/2.0.
namespace ContentApi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Web;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The content API stand-in
    /// </summary>
    public class ContentApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string clientId;
        private readonly string clientSecret;
        private readonly HashSet<string> usedCodes = new HashSet<string>();
        private readonly HashSet<string> accessTokens = new HashSet<string>();
        private readonly HashSet<string> refreshTokens = new HashSet<string>();
        private readonly Dictionary<string, StoredItem> items = new Dictionary<string, StoredItem>();
        private readonly JObject user = new JObject { { "type", "user" }, { "id", "11" }, { "name", "Sam Reader" }, { "login", "sam@example.com" }, { "avatar_url", null } };
        private int lastId = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentApiServer" /> class, holding the
        /// root folder "0" and one user
        /// </summary>
        /// <param name="port">The port on localhost; 0 takes a free one</param>
        /// <param name="clientId">The only client id that is accepted</param>
        /// <param name="clientSecret">The only client secret that is accepted</param>
        public ContentApiServer(int port, string clientId, string clientSecret)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            this.clientId = clientId;
            this.clientSecret = clientSecret;
            BaseUrl = "http://localhost:" + port;
            items["0"] = new StoredItem("folder", "0", "All Files", null);
            listener.Prefixes.Add(BaseUrl + "/");
        }

        /// <summary>
        /// Gets the server's address, the authentication base URL
        /// </summary>
        public string BaseUrl { get; private set; }

        /// <summary>
        /// Starts answering requests on a background thread
        /// </summary>
        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Makes every access token given so far expire
        /// </summary>
        public void ExpireAccessTokens()
        {
            lock (items)
            {
                accessTokens.Clear();
            }
        }

        /// <summary>
        /// Moves a file to the trash
        /// </summary>
        /// <param name="fileId">The file's id</param>
        public void Trash(string fileId)
        {
            lock (items)
            {
                items[fileId].Trashed = true;
            }
        }

        /// <summary>
        /// Stops the server
        /// </summary>
        public void Dispose()
        {
            listener.Close();
        }

        private static void Answer(HttpListenerResponse response, int status, JToken body)
        {
            var bytes = Encoding.UTF8.GetBytes(body == null ? string.Empty : body.ToString());
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static JObject Error(int status, string code)
        {
            return new JObject { { "type", "error" }, { "status", status }, { "code", code }, { "message", code.Replace('_', ' ') } };
        }

        private static string Sha1(byte[] bytes)
        {
            using (var sha1 = SHA1.Create())
            {
                return BitConverter.ToString(sha1.ComputeHash(bytes)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (var i = start; i <= data.Length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }

                if (j == pattern.Length)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Splits a multipart body into its parts' bodies by the name in their Content-Disposition
        /// </summary>
        private static Dictionary<string, byte[]> ReadParts(byte[] body, string contentType)
        {
            var parts = new Dictionary<string, byte[]>();
            var boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(contentType.IndexOf("boundary=") + 9));
            var headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            var start = IndexOf(body, boundary, 0);
            while (start >= 0)
            {
                var next = IndexOf(body, boundary, start + boundary.Length);
                var bodyStart = IndexOf(body, headerEnd, start);
                if (next < 0 || bodyStart < 0 || bodyStart > next)
                {
                    break;
                }

                var headers = Encoding.UTF8.GetString(body, start, bodyStart - start);
                var nameStart = headers.IndexOf("name=\"") + 6;
                var name = headers.Substring(nameStart, headers.IndexOf('"', nameStart) - nameStart);
                parts[name] = body.Skip(bodyStart + 4).Take(next - 2 - bodyStart - 4).ToArray();
                start = next;
            }

            return parts;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    byte[] body;
                    using (var buffer = new MemoryStream())
                    {
                        context.Request.InputStream.CopyTo(buffer);
                        body = buffer.ToArray();
                    }

                    lock (items)
                    {
                        Handle(context.Request, body, context.Response);
                    }
                }
                catch (Exception e)
                {
                    Answer(context.Response, 500, Error(500, e.GetType().Name));
                }

                context.Response.Close();
            }
        }

        private void Handle(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            if (path == "/oauth2/token" && request.HttpMethod == "POST")
            {
                var tokens = GrantTokens(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)));
                Answer(response, tokens["access_token"] != null ? 200 : 400, tokens);
                return;
            }

            var authorization = request.Headers["Authorization"] ?? string.Empty;
            if (!authorization.StartsWith("Bearer ") || !accessTokens.Contains(authorization.Substring(7)))
            {
                response.AddHeader("WWW-Authenticate", "Bearer realm=\"Service\", error=\"invalid_token\", error_description=\"The access token provided is invalid.\"");
                Answer(response, 401, null);
                return;
            }

            // The route is the method and the path after /2.0/ or /upload/2.0/, with the item's id
            // replaced by {id}: "GET files/{id}", "POST upload/files/content".
            var upload = path.StartsWith("/upload/2.0/");
            var segments = path.Substring(upload ? 12 : Math.Min(path.Length, 5)).Split('/');
            StoredItem item = null;
            if (segments.Length > 1 && (segments[0] == "files" || segments[0] == "folders") && segments[1] != "content")
            {
                items.TryGetValue(segments[1], out item);
                segments[1] = "{id}";
            }

            var route = request.HttpMethod + (upload ? " upload/" : " ") + string.Join("/", segments);
            var json = request.ContentType != null && request.ContentType.StartsWith("application/json") ? JObject.Parse(Encoding.UTF8.GetString(body)) : new JObject();
            switch (route)
            {
                // The stub answers one fixed user for every accepted token, whereas the real API
                // answers the user the token belongs to.
                case "GET users/me":
                    Answer(response, 200, user);
                    return;
                case "OPTIONS events":
                    var server = new JObject { { "type", "realtime_server" }, { "url", BaseUrl + "/subscribe?channel=" + Guid.NewGuid().ToString("N") }, { "ttl", 10 }, { "max_retries", 10 }, { "retry_timeout", 610 } };
                    Answer(response, 200, new JObject { { "chunk_size", 1 }, { "entries", new JArray(server) } });
                    return;
                case "OPTIONS files/content":
                    PreflightNewFile(json, response);
                    return;
                case "POST upload/files/content":
                    Upload(ReadParts(body, request.ContentType), null, response);
                    return;
            }

            if (item == null || item.Trashed || (segments[0] == "folders") != (item.Type == "folder"))
            {
                Answer(response, 404, Error(404, item != null && item.Trashed ? "trashed" : "not_found"));
                return;
            }

            switch (route)
            {
                case "GET files/{id}":
                    Answer(response, 200, item.ToJson());
                    return;
                case "OPTIONS files/{id}/content":
                    Answer(response, 200, new JObject { { "upload_url", BaseUrl + "/upload/2.0/files/" + item.Id + "/content" } });
                    return;
                case "POST upload/files/{id}/content":
                    Upload(ReadParts(body, request.ContentType), item, response);
                    return;
                case "GET files/{id}/content":
                    Download(item, request.QueryString["version"], response);
                    return;
                case "PUT files/{id}":
                case "PUT folders/{id}":
                    if (Update(item, json))
                    {
                        Answer(response, 200, item.ToJson());
                    }
                    else
                    {
                        Answer(response, 400, Error(400, "bad_request"));
                    }

                    return;
            }

            Answer(response, 404, Error(404, "not_found"));
        }

        /// <summary>
        /// Answers a token request: new tokens, or an OAuth error
        /// </summary>
        private JObject GrantTokens(System.Collections.Specialized.NameValueCollection form)
        {
            if (form["client_id"] != clientId || form["client_secret"] != clientSecret)
            {
                return new JObject { { "error", "invalid_client" }, { "error_description", "The client credentials are invalid" } };
            }

            var grantType = form["grant_type"];
            // The stub accepts any non-empty code once, whether or not it issued that code, and
            // the code never expires; the real OAuth2 endpoint only accepts codes it issued, and
            // only for a short time.
            var granted = (grantType == "authorization_code" && !string.IsNullOrEmpty(form["code"]) && usedCodes.Add(form["code"]))
                || (grantType == "refresh_token" && form["refresh_token"] != null && refreshTokens.Remove(form["refresh_token"]));
            if (!granted)
            {
                return new JObject { { "error", "invalid_grant" }, { "error_description", "The grant is invalid or was used before" } };
            }

            var accessToken = Guid.NewGuid().ToString("N");
            var refreshToken = Guid.NewGuid().ToString("N");
            accessTokens.Add(accessToken);
            refreshTokens.Add(refreshToken);
            return new JObject { { "access_token", accessToken }, { "expires_in", 3600 }, { "refresh_token", refreshToken }, { "token_type", "bearer" } };
        }

        private StoredItem Find(string name, string parentId)
        {
            return items.Values.FirstOrDefault(i => !i.Trashed && i.ParentId == parentId && string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Checks that a new file may be uploaded: its folder exists and holds no item of its name
        /// </summary>
        private void PreflightNewFile(JObject json, HttpListenerResponse response)
        {
            StoredItem folder;
            var parentId = (string)json.SelectToken("parent.id");
            if (parentId == null || !items.TryGetValue(parentId, out folder) || folder.Type != "folder" || folder.Trashed)
            {
                Answer(response, 404, Error(404, "not_found"));
                return;
            }

            if (Find((string)json["name"], parentId) != null)
            {
                Answer(response, 409, Error(409, "item_name_in_use"));
                return;
            }

            // The stub ignores the size in the body, whereas the real preflight check also refuses
            // a file too large for the account's quota or upload limit.
            Answer(response, 200, new JObject { { "upload_url", BaseUrl + "/upload/2.0/files/content" } });
        }

        /// <summary>
        /// Stores the "file" part as a new file, named by the "metadata" part, or as a new version
        /// of an existing file
        /// </summary>
        private void Upload(Dictionary<string, byte[]> parts, StoredItem file, HttpListenerResponse response)
        {
            if (!parts.ContainsKey("file"))
            {
                Answer(response, 400, Error(400, "bad_request"));
                return;
            }

            if (file == null)
            {
                var metadata = parts.ContainsKey("metadata") ? JObject.Parse(Encoding.UTF8.GetString(parts["metadata"])) : new JObject();
                var parentId = (string)metadata.SelectToken("parent.id");
                var name = (string)metadata["name"];
                if (string.IsNullOrEmpty(name) || parentId == null || !items.ContainsKey(parentId) || Find(name, parentId) != null)
                {
                    Answer(response, 409, Error(409, "item_name_in_use"));
                    return;
                }

                file = new StoredItem("file", (++lastId).ToString(), name, parentId);
                items[file.Id] = file;
            }

            file.Versions.Add(new StoredVersion { Id = (++lastId).ToString(), Bytes = parts["file"], Sha1 = Sha1(parts["file"]) });
            Answer(response, 201, new JObject { { "total_count", 1 }, { "entries", new JArray(file.ToJson()) } });
        }

        private void Download(StoredItem file, string versionId, HttpListenerResponse response)
        {
            var version = string.IsNullOrEmpty(versionId) ? file.Versions.Last() : file.Versions.FirstOrDefault(v => v.Id == versionId);
            if (version == null)
            {
                Answer(response, 404, Error(404, "not_found"));
                return;
            }

            // The stub streams the bytes with status 200, whereas the real API answers a content
            // download with a 302 redirect to a separate download URL.
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = version.Bytes.Length;
            response.OutputStream.Write(version.Bytes, 0, version.Bytes.Length);
        }

        /// <summary>
        /// Applies a PUT body: a "lock" object locks and null unlocks; a "shared_link" object
        /// gives the item a link, and null removes it; any other shared_link is refused
        /// </summary>
        /// <returns>False when the body is refused</returns>
        private bool Update(StoredItem item, JObject json)
        {
            JToken value;
            if (json.TryGetValue("lock", out value))
            {
                // The stub only checks whether "lock" is an object and drops fields such as
                // is_download_prevented, whereas the real API stores them on the lock.
                item.LockId = value.Type == JTokenType.Object ? (++lastId).ToString() : null;
            }

            if (json.TryGetValue("shared_link", out value))
            {
                if (value.Type != JTokenType.Object && value.Type != JTokenType.Null)
                {
                    return false;
                }

                // The stub ignores access settings inside the shared_link object, whereas the real
                // API applies them to the link it creates.
                item.SharedLinkUrl = value.Type == JTokenType.Object ? BaseUrl + "/s/" + Guid.NewGuid().ToString("N") : null;
            }

            return true;
        }
    }
}
