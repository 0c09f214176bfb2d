namespace Box.FileSharing.Providers.V2
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using RestSharp;
    using RestSharp.Authenticators;
    using Utilities.Configuration;
    using Utilities.IO;

    /// <summary>
    /// V2 implementation of the Box cloud content management SDK
    /// </summary>
    public class BoxV2 : IBoxV2
    {
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static readonly BoxV2 Instance = new BoxV2();

        /// <summary>
        /// Private constructor for the singleton instance
        /// </summary>
        private BoxV2()
        {
            // forbids external construction
        }

        /// <summary>
        /// Gets the Singleton instance
        /// </summary>
        /// <returns>Singleton instance</returns>
        public static BoxV2 GetInstance()
        {
            // The single instance is created when the type is first used, and the private
            // constructor prevents any other, so every caller shares it and its TokenRefreshed
            // subscribers.
            return Instance;
        }

        #region V2 API Calls

        /// <summary>
        /// The token refreshed event
        /// </summary>
        public event EventHandler<TokenRefreshedEventArgs> TokenRefreshed;

        /// <summary>
        /// Gets user information
        /// </summary>
        /// <param name="session">The user context</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="IRestClient"/></param>
        /// <returns>A user response</returns>
        public IBoxResponse<BoxUser> GetUser(FileSession session, IRestClientFactory factory = null)
        {
            // BuildGetUser needs no session data, so the method group itself is the request
            // factory; ExecuteV2 may call it twice when the token is refreshed.
            return ExecuteV2<BoxUser>(RequestBuilder.BuildGetUser, session, factory);
        }
        
        /// <summary>
        /// Returns information about a file, media file or web link
        /// </summary>
        /// <param name="session">The file session information</param>
        /// <returns>The information</returns>
        public IBoxResponse<BoxFile> GetFileInformation(FileSession session)
        {
            // No factory is passed, so the default RestClientFactory client is always used here.
            return ExecuteV2<BoxFile>(() => RequestBuilder.BuildGetFileInformation(session), session);
        }
        
        /// <summary>
        /// Removes the shared link on a file, media file or web link
        /// </summary>
        /// <param name="file">The file to remove the shared link for</param>
        /// <param name="session">The user context</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="IRestClient"/></param>
        /// <returns>The response</returns>
        public IBoxResponse<BoxFile> RemoveSharedLink(BoxFile file, FileSession session, IRestClientFactory factory = null)
        {
            return ExecuteV2<BoxFile>(() => RequestBuilder.BuildUpdateFileInformationRemoveSharedLink(file.Id), session, factory);
        }

        /// <summary>
        /// Gets the shared link on a folder
        /// </summary>
        /// <param name="folder">The folder to get the shared link for</param>
        /// <param name="session">The user context</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="IRestClient"/></param>
        /// <returns>The response</returns>
        public IBoxResponse<BoxFolder> GetSharedLink(BoxFolder folder, FileSession session, IRestClientFactory factory = null)
        {
            // This sends a PUT asking for a shared link on the folder; the response body is the
            // updated folder.
            return ExecuteV2<BoxFolder>(() => RequestBuilder.BuildUpdateFolderInformationCreateSharedLink(folder.Id), session, factory);
        }

        /// <summary>
        /// Perform a preflight check for a new file
        /// </summary>
        /// <param name="session">The user session</param>
        /// <param name="fileName">The name of the file to be uploaded</param>
        /// <param name="parentId">The destination folder id</param>
        /// <param name="size">The size of the file</param>
        /// <param name="preflightResult">The preflight result</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="IRestClient"/></param>
        /// <returns>The response</returns>
        /// <remarks>
        /// Throws exception if file name contains illegal character, or file with same name already exists
        /// </remarks>
        public IBoxResponse<bool> PreFlightNewFile(FileSession session, string fileName, string parentId, long size, out BoxPreflightCheck preflightResult, IRestClientFactory factory = null)
        {
            preflightResult = null;
            var response = ExecuteV2<BoxPreflightCheck>(() => RequestBuilder.BuildPreFlightRequestNewFile(fileName, parentId, size), session, factory);

            // Success is true only for 200 and ResponseObject only for 204, so the two are never
            // true together.
            var result = new BoxResponse<bool> { ResponseObject = (response.StatusCode == HttpStatusCode.NoContent), Success = (response.StatusCode == HttpStatusCode.OK), StatusCode = response.StatusCode };
            preflightResult = response.ResponseObject;
            return result;
        }

        /// <summary>
        /// Perform a preflight check for a upload on an existing file
        /// </summary>
        /// <param name="session">The user session</param>
        /// <param name="size">The size of the file</param>
        /// <param name="preflightResult">The preflight result</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="IRestClient"/></param>
        /// <returns>The response</returns>
        public IBoxResponse<bool> PreFlightNewVersion(FileSession session, long size, out BoxPreflightCheck preflightResult, IRestClientFactory factory = null)
        {
            var response = ExecuteV2<BoxPreflightCheck>(() => RequestBuilder.BuildPreFlightRequestNewVersion(session, size), session, factory);

            var result = new BoxResponse<bool> { ResponseObject = (response.StatusCode == HttpStatusCode.NoContent), Success = (response.StatusCode == HttpStatusCode.OK), StatusCode = response.StatusCode };
            preflightResult = response.ResponseObject;
            return result;
        }

        /// <summary>
        /// Downloads a file
        /// </summary>
        /// <param name="session">The user context</param>
        /// <param name="fileName">The name of the file to be downloaded</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="progress">The progress object</param>
        /// <param name="versionId">The version of the file to be downloaded</param>
        /// <returns>The <see cref="Task"/></returns>
        public async Task DownloadFile(FileSession session, string fileName, CancellationToken cancellationToken, IBoxProgress<int> progress, string versionId)
        {
            // The web client and the token's registration are disposed once the download ends.
            // Cancelling the token aborts the transfer through CancelAsync.
            using (var webClient = new WebClient { Proxy = session.ClientInfo.Proxy })
            using (cancellationToken.Register(webClient.CancelAsync))
            {
                if (session.ClientInfo.UserAgent != null)
                {
                    webClient.Headers.Add("User-Agent", session.ClientInfo.UserAgent);
                }

                // The token is read once here; downloads do not refresh and retry on an expired
                // token the way ExecuteV2 does.
                webClient.Headers.Add("Authorization", string.Format("Bearer {0}", session.Token.AccessToken));

                if (progress != null)
                {
                    // Reports WebClient's own percentage, not a byte count.
                    webClient.DownloadProgressChanged += (sender, e) => progress.Report(e.ProgressPercentage);
                }

                // When an access code is present it replaces the shared link in the BoxApi header.
                // Neither is sent when SharedLink is null, even if an access code is set.
                if (session.SharedLink != null)
                {
                    if (session.SharedAccessCode == null)
                    {
                        webClient.Headers.Set("BoxApi", string.Format("shared_link={0}", session.SharedLink));
                    }
                    else
                    {
                        webClient.Headers.Set("BoxApi", string.Format("shared_access_code={0}", session.SharedAccessCode));
                    }
                }

                // The version query parameter is always appended, so a null versionId gives an
                // empty version= value.
                await Task.Run(() => webClient.DownloadFileTaskAsync(new Uri(string.Format("{0}/files/{1}/content?version={2}", session.ClientInfo.ContentBaseUrl, session.FileID, versionId)), fileName));
            }
        }

        /// <summary>
        /// Upload a file asynchronously
        /// </summary>
        /// <param name="session">The user session</param>
        /// <param name="path">Local file location</param>
        /// <param name="fileName">File name to be used in destination folder</param>
        /// <param name="destination">Destination <see cref="BoxFolder"/> to receive the file</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="progress">The progress</param>
        /// <param name="preflightResult">The result of a preflight check, may contain an alternate URI for uploading</param>
        /// <param name="sha1">The SHA1 value of the file</param>
        /// <returns>The response</returns>
        public Task<IBoxResponse<BoxFile>> UploadFile(FileSession session, string path, string fileName, BoxFolder destination, CancellationToken cancellationToken, IBoxProgress<int> progress, BoxPreflightCheck preflightResult, string sha1)
        {
            // UploadUrl from the preflight check is the upload target, so a preflight call must
            // come first. Passing the token to StartNew means an already cancelled token cancels
            // the task before UploadCore runs.
            return Task.Factory.StartNew(() =>
                UploadCore(
                    session,
                    preflightResult.UploadUrl,
                    path,
                    fileName,
                    destination.Id,
                    cancellationToken,
                    progress,
                    sha1),
                cancellationToken);
        }

        /// <summary>
        /// Upload a file new version asynchronously
        /// </summary>
        /// <param name="session">The user session</param>
        /// <param name="path">Local file location</param>
        /// <param name="fileName">File name to be used in destination folder</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="progress">The progress</param>
        /// <param name="preflightResult">The result of a preflight check, may contain an alternate URI for uploading</param>
        /// <param name="sha1">The SHA1 value of the file</param>
        /// <returns>The response</returns>
        public Task<IBoxResponse<BoxFile>> UploadNewVersion(
            FileSession session,
            string path,
            string fileName,
            CancellationToken cancellationToken,
            IBoxProgress<int> progress,
            BoxPreflightCheck preflightResult,
            string sha1)
        {
            // A null parentId makes WriteFile leave out the metadata part, so fileName is not sent
            // for a new version.
            return Task.Factory.StartNew(() =>
                UploadCore(
                    session,
                    preflightResult.UploadUrl,
                    path,
                    fileName,
                    null,
                    cancellationToken,
                    progress,
                    sha1),
                cancellationToken);
        }

        /// <summary>
        /// Sends the event options.
        /// </summary>
        /// <param name="session">The user context</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="IRestClient"/></param>
        /// <returns>The response</returns>
        public IBoxResponse<EventOptions> EventOptions(FileSession session, IRestClientFactory factory = null)
        {
            return ExecuteV2<EventOptions>(RequestBuilder.BuildEventOptions, session, factory);
        }

        /// <summary>
        /// Locks the file
        /// </summary>
        /// <param name="session">The user context</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="IRestClient"/></param>
        /// <returns>The response</returns>
        public IBoxResponse<BoxFile> Lock(FileSession session, IRestClientFactory factory = null)
        {
            return ExecuteV2<BoxFile>(() => RequestBuilder.Lock(session.FileID), session, factory);
        }

        /// <summary>
        /// Unlocks the file
        /// </summary>
        /// <param name="session">The user context</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="IRestClient"/></param>
        /// <returns>The response</returns>
        public IBoxResponse<BoxFile> Unlock(FileSession session, IRestClientFactory factory = null)
        {
            return ExecuteV2<BoxFile>(() => RequestBuilder.Unlock(session.FileID), session, factory);
        }

        #endregion

        #region Internal Helper Methods

        /// <summary>
        /// Performs the call to the API
        /// </summary>
        /// <typeparam name="T">The response object type</typeparam>
        /// <param name="request">The request function</param>
        /// <param name="url">The URL for the API call</param>
        /// <param name="session">The user context</param>
        /// <param name="rest_client">Optional rest client to use</param>
        /// <returns>The response object</returns>
        /// <exception cref="BoxException">Throws an exception if the request fails</exception>
        public IBoxResponse<T> ExecuteOAuth2<T>(Func<IRestRequest> request, string url, FileSession session, IRestClient rest_client = null)
            where T : new()
        {
            // A supplied rest_client is used as is; otherwise a client is built for url.
            var client = rest_client ?? RestClientFactory.CreateClient(url, session.ClientInfo);
            var restResponse = client.Execute<T>(request());

            // Only transport failures throw here. Any HTTP status, including 4xx and 5xx, comes
            // back with Success false, and this path never refreshes the token.
            if (restResponse.ResponseStatus != ResponseStatus.Completed)
            {
                throw new BoxException(restResponse.Content, restResponse.StatusCode, restResponse.ErrorMessage, restResponse.ErrorException);
            }

            return new BoxResponse<T>
            {
                ResponseObject = session.Deserializer.Deserialize<T>(restResponse),
                StatusCode = restResponse.StatusCode,
                Success = (restResponse.StatusCode == HttpStatusCode.OK)
            };
        }

        /// <summary>
        /// Writes the contents of a file to the request
        /// </summary>
        /// <param name="request"><see cref="HttpWebRequest"/> that will receive the file upload</param>
        /// <param name="path">Path of local file</param>
        /// <param name="fileName">File name to use</param>
        /// <param name="parentId">Folder id of parent destination</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="progress">The progress</param>
        private static void WriteFile(HttpWebRequest request, string path, string fileName, string parentId, CancellationToken cancellationToken, IBoxProgress<int> progress)
        {
            var js = new BoxJsonDeserializer(NullValueHandling.Ignore);
            // FileShare.ReadWrite lets other processes keep the file open for writing while it is
            // read.
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The hex tick count makes the boundary differ per call, and the invariant format
                // keeps it plain ASCII.
                string borderText = "---------------------" + DateTime.Now.Ticks.ToString("x", System.Globalization.NumberFormatInfo.InvariantInfo);
                StringBuilder sb = new StringBuilder();
                // The metadata part is written only when a parent folder is given, that is, for
                // new files. fileName reaches the server only through this part.
                if (!string.IsNullOrWhiteSpace(parentId))
                {
                    sb.Append("--" + borderText);
                    sb.Append("\r\n");
                    sb.AppendFormat("Content-Disposition: form-data; name=\"metadata\"");
                    sb.Append("\r\n");
                    sb.Append("Content-Type: application/json");
                    sb.Append("\r\n");
                    sb.Append("\r\n");
                    sb.Append(js.Serialize(
                        new
                        {
                            name = fileName,
                            parent = new
                            {
                                id = parentId
                            }
                        }));
                    sb.Append("\r\n");
                }
                sb.Append("--" + borderText);
                sb.Append("\r\n");
                // The part's filename is a fixed placeholder; the real name travels in the
                // metadata part.
                sb.Append("Content-Disposition: form-data; name=\"file\"; filename=\"unused\"");
                sb.Append("\r\n");
                sb.Append("Content-Type: application/octet-stream");
                sb.Append("\r\n");
                sb.Append("\r\n");
                var postFooter = new StringBuilder();
                postFooter.Append("\r\n");
                postFooter.Append("--" + borderText + "--");
                postFooter.Append("\r\n");

                var postHeaderBytes = Encoding.UTF8.GetBytes(sb.ToString());
                var postFooterBytes = Encoding.UTF8.GetBytes(postFooter.ToString());
                long size = fs.Length;
                // ContentLength must equal the sum of these three parts exactly, because
                // HttpWebRequest rejects writing more or fewer bytes. Example: a 150-byte header,
                // 1000-byte file and 50-byte footer give 1200.
                long length = postHeaderBytes.Length + size + postFooterBytes.Length;

                request.ContentType = "multipart/form-data; boundary=" + borderText;
                request.Method = "POST";
                request.ContentLength = length;
                // Long uploads are not cut off by the default request timeout.
                request.Timeout = Timeout.Infinite;
                // With buffering on, the written body is also held in memory.
                request.AllowWriteStreamBuffering = true;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postHeaderBytes, 0, postHeaderBytes.Length);

                    // An empty file gives a zero-length buffer, so the loop reads nothing and only
                    // the header and footer are sent.
                    var buffer = new byte[(int)Math.Min(8192L, size)];
                    long sentBytes = 0;
                    int readBytes;

                    // Cancellation is checked before each read, so at most one more 8 KB chunk is
                    // sent after the token is cancelled.
                    while (!cancellationToken.IsCancellationRequested && (readBytes = fs.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        stream.Write(buffer, 0, readBytes);
                        sentBytes += readBytes;

                        if (progress != null)
                        {
                            // The percentage is of the file's bytes, so a finished upload ends at 100.
                            progress.Report((int)(((double)sentBytes / size) * 100));
                        }
                    }

                    // The closing boundary is written only when the whole file was sent.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        stream.Write(postFooterBytes, 0, postFooterBytes.Length);
                    }
                    else
                    {
                        try
                        {
                            // Closing before ContentLength bytes are written raises a
                            // WebException. A RequestCanceled status is expected here and
                            // swallowed; any other status is rethrown.
                            stream.Close();
                        }
                        catch (WebException ex)
                        {
                            if (ex.Status != WebExceptionStatus.RequestCanceled)
                            {
                                throw;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Core upload behavior for new and existing files
        /// </summary>
        /// <param name="session">The user session</param>
        /// <param name="requestUriString">The upload URI</param>
        /// <param name="path">The local file system path</param>
        /// <param name="fileName">The name of the file</param>
        /// <param name="parentId">The destination folder id (may be null)</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="progress">The installed progress handler</param>
        /// <param name="sha1">The SHA1 value of the file</param>
        /// <returns>The response object</returns>
        private IBoxResponse<BoxFile> UploadCore(FileSession session, string requestUriString, string path, string fileName, string parentId, CancellationToken cancellationToken, IBoxProgress<int> progress, string sha1)
        {
            var request = (HttpWebRequest)WebRequest.Create(requestUriString);

            if (session.SharedLink != null)
            {
                if (session.SharedAccessCode == null)
                {
                    request.Headers.Set("BoxApi", string.Format("shared_link={0}", session.SharedLink));
                }
                else
                {
                    request.Headers.Set("BoxApi", string.Format("shared_access_code={0}", session.SharedAccessCode));
                }
            }

            // Turns off the Expect: 100-continue handshake so the body is sent without waiting for
            // an interim reply. The setting lives on the ServicePoint, which is shared by requests
            // to the same host.
            request.ServicePoint.Expect100Continue = false;

            // Headers and proxy are set before WriteFile because they cannot change once the
            // request stream is opened.
            ConfigureRequest(request, sha1, session);

            cancellationToken.ThrowIfCancellationRequested();

            WriteFile(request, path, fileName, parentId, cancellationToken, progress);

            // A cancelled upload throws here instead of waiting for a response to an incomplete
            // body.
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                string responseBody;
                using (var streamResponseReader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    responseBody = streamResponseReader.ReadToEnd();
                }

                // The upload response is a collection whose first entry is the file; an empty
                // entries list makes First throw.
                BoxFile box_file = new BoxJsonDeserializer(NullValueHandling.Ignore).Deserialize<BoxCollection<BoxFile>>(responseBody).entries.First();

                return new BoxResponse<BoxFile>()
                {
                    ResponseObject = box_file,
                    StatusCode = HttpStatusCode.OK,
                    Success = true
                };
            }
            catch (WebException wex)
            {
                // No response means a transport failure, so the original WebException is rethrown
                // unchanged.
                if (wex.Response == null)
                {
                    throw;
                }

                string responseBody;
                using (var streamResponseReader = new StreamReader(wex.Response.GetResponseStream()))
                {
                    responseBody = streamResponseReader.ReadToEnd();
                }

                // Error responses become a BoxException that carries the body and status code.
                throw new BoxException(responseBody, ((HttpWebResponse)wex.Response).StatusCode);
            }
        }

        /// <summary>
        /// Prepares a request for file upload
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="sha1">The SHA1 value of the file</param>
        /// <param name="session">The user session </param>
        private void ConfigureRequest(HttpWebRequest request, string sha1, FileSession session)
        {
            request.Proxy = session.ClientInfo.Proxy;
            if (session.ClientInfo.UserAgent != null)
            {
                request.UserAgent = session.ClientInfo.UserAgent;
            }

            // The token is read once per request; uploads do not refresh and retry on an expired
            // token.
            request.Headers.Add("Authorization", string.Format("Bearer {0}", session.Token.AccessToken));

            if (!string.IsNullOrWhiteSpace(sha1))
            {
                request.Headers.Add("Content-MD5", sha1);
            }
        }

        /// <summary>
        /// Removes quotation marks from a string, if both leading and trailing quotation marks are present
        /// </summary>
        /// <param name="s">The string to filter</param>
        /// <returns>The string without surrounding quotation marks</returns>
        private static string RemoveQuotationMarks(string s)
        {
            // Quotes are removed only when present at both ends: "abc" in quotes gives abc, while
            // a string quoted at one end only is returned unchanged.
            if (s != null && s.StartsWith("\"") && s.EndsWith("\""))
            {
                return s.Substring(1, s.Length - 2);
            }

            return s;
        }

        /// <summary>
        /// Parses an HTTP header value
        /// </summary>
        /// <param name="value">The header value to parse</param>
        /// <returns>The individual parameters found</returns>
        /// <remarks>See https://www.ietf.org/rfc/rfc2617.txt for the definition of the syntax</remarks>
        private static Dictionary<string, string> ParseHeaderValue(string value)
        {
            // Splits on comma-space, then on '='. Example: Bearer realm="api",
            // error="invalid_token" gives the keys Bearer realm and error. Only the text between
            // the first and second '=' becomes the value; a part with no '=' or a repeated key
            // throws.
            return value.Split(new[] { ", " }, StringSplitOptions.None).Select(s => s.Split(new char[] { '=' })).ToDictionary(p => p[0], p => RemoveQuotationMarks(p[1]));
        }

        /// <summary>
        /// Determines if a response represents an invalid token error response
        /// </summary>
        /// <param name="response">The response to consider</param>
        /// <returns>True if it represents an invalid token</returns>
        private static bool IsInvalidTokenResponse(IRestResponse response)
        {
            // From the specification ->
            // When a request fails due to an invalid or expired access token, the response MUST include
            // the HTTP 401 (Unauthorized) status code. The server MUST also return the WWW-Authenticate HTTP
            // header field [RFC2617] as defined below (see error codes) to help the developer recover from the error.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Header names match case-insensitively. A 401 without this header, or without an
                // error parameter, is not treated as an invalid token.
                var authHeader = response.Headers.FirstOrDefault(h => string.Equals(h.Name, "WWW-Authenticate", StringComparison.OrdinalIgnoreCase));
                string errorValue;
                if (authHeader != null && ParseHeaderValue((string)authHeader.Value).TryGetValue("error", out errorValue))
                {
                    return string.Equals(errorValue, "invalid_token", StringComparison.OrdinalIgnoreCase);
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if a call to the API should be retried
        /// </summary>
        /// <param name="response">The response from the original attempt</param>
        /// <param name="session">The session object needed to refresh the token</param>
        /// <returns>True if the call should be retried</returns>
        private static bool ShouldRetryOperation(IRestResponse response, FileSession session)
        {
            if (IsInvalidTokenResponse(response))
            {
                // A refresh is attempted only for an invalid_token 401; if it fails, the call is
                // not retried.
                if (session.RefreshToken())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the rest client.
        /// </summary>
        /// <param name="url">The API endpoint.</param>
        /// <param name="session">The <see cref="FileSession"/>.</param>
        /// <returns>
        /// The <see cref="RestClient" />.
        /// </returns>
        private RestClient GetRestClient(string url, FileSession session)
        {
            var rest_client = new RestClient(url)
            {
                Proxy = session.ClientInfo.Proxy
            };

            // A null UserAgent keeps RestSharp's default.
            rest_client.UserAgent = session.ClientInfo.UserAgent ?? rest_client.UserAgent;
            // JSON responses are read with the Box deserializer set to NullValueHandling.Ignore.
            rest_client.AddHandler("application/json", new BoxJsonDeserializer(NullValueHandling.Ignore));

            return rest_client;
        }

        /// <summary>
        /// Adds the authentication header.
        /// </summary>
        /// <param name="request">The <see cref="IRestRequest"/>.</param>
        /// <param name="session">The <see cref="FileSession"/>.</param>
        /// <returns>An <see cref="IRestRequest"/> with the authentication header.</returns>
        private static IRestRequest AddAuthHeader(IRestRequest request, FileSession session)
        {
            // The token is read when the header is added, so a request built after a refresh
            // carries the new token.
            return request.AddHeader("Authorization", string.Format("Bearer {0}", session.Token.AccessToken));
        }
        #endregion

        /// <summary>
        /// Runs a request once, and a second time after a successful token refresh. Both attempts
        /// go to ContentBaseUrl, and the request function is called for each one.
        /// </summary>
        private static IBoxResponse<T> ExecuteV2<T>(Func<IRestRequest> request, FileSession session, IRestClientFactory factory = null) where T : new()
        {
            var client = factory == null
                ? RestClientFactory.CreateClient(session.ClientInfo.ContentBaseUrl, session.ClientInfo)
                : factory.CreateRestClient(session.ClientInfo.ContentBaseUrl, session.ClientInfo);

            var rest_response = client.Execute(AddAuthHeader(request(), session));

            // 401 is let through so the refresh check below can run; any status other than 200,
            // 201 or 204 throws at once.
            if (rest_response.ResponseStatus == ResponseStatus.Error ||
                (rest_response.StatusCode != HttpStatusCode.OK &&
                rest_response.StatusCode != HttpStatusCode.NoContent &&
                rest_response.StatusCode != HttpStatusCode.Unauthorized &&
                rest_response.StatusCode != HttpStatusCode.Created))
            {
                throw new BoxException(rest_response.Content, rest_response.StatusCode, rest_response.ErrorMessage, rest_response.ErrorException);
            }

            if (ShouldRetryOperation(rest_response, session))
            {
                if (Instance.TokenRefreshed != null)
                {
                    Instance.TokenRefreshed.InvokeAsync(Instance, new TokenRefreshedEventArgs(session.Token));
                }

                // Only one retry is made; a second 401 reaches the throw below.
                rest_response = client.Execute(AddAuthHeader(request(), session));
            }

            // Only 200 returns. A 201 or 204 passes the first check but still throws here, so
            // Success is always true on return.
            if (rest_response.ResponseStatus == ResponseStatus.Completed && rest_response.StatusCode == HttpStatusCode.OK)
            {
                return new BoxResponse<T>()
                {
                    ResponseObject = session.Deserializer.Deserialize<T>(rest_response),
                    StatusCode = rest_response.StatusCode,
                    Success = (rest_response.StatusCode == HttpStatusCode.OK),
                };
            }
            else
            {
                throw new BoxException(rest_response.Content, rest_response.StatusCode, rest_response.ErrorMessage, rest_response.ErrorException);
            }
        }
    }
}
