namespace Box.FileSharing.Providers.V2
{
    using Newtonsoft.Json;
    using RestSharp;

    /// <summary>
    /// Class RequestBuilder.
    /// </summary>
    internal static class RequestBuilder
    {
        /// <summary>
        /// The folder fields
        /// </summary>
        /// <remarks>This excludes some heavy fields like allowed_shared_link_access_levels, path_collection</remarks>
        private const string FolderFields = "name,id,size,modified_at,has_collaborations,owned_by";

        /// <summary>
        /// The full folder fields
        /// </summary>
        private const string FullFolderFields = "name,id,size,modified_at,has_collaborations,owned_by,shared_link,path_collection,parent,allowed_shared_link_access_levels";

        /// <summary>
        /// The file fields
        /// </summary>
        private const string FileFields = "name,id,size,modified_at,shared_link,owned_by,path_collection,parent,sha1,allowed_shared_link_access_levels,lock,file_version";

        /// <summary>
        /// The user fields
        /// </summary>
        private const string UserFields = "avatar_url,id,login,name,enterprise";

        /// <summary>
        /// Builds the get file information.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <returns>IRestRequest.</returns>
        internal static IRestRequest BuildGetFileInformation(FileSession session)
        {
            // The fields parameter limits the response to the FileFields list.
            var request = new RestRequest(string.Format("files/{0}", session.FileID))
                .AddParameter("fields", FileFields);

            // A non-empty access code wins and is sent even without a shared link; otherwise a
            // non-empty shared link is sent. Empty strings count as absent here, unlike the null
            // checks in BoxV2.
            if (string.IsNullOrEmpty(session.SharedAccessCode))
            {
                if (!string.IsNullOrEmpty(session.SharedLink))
                {
                    request = request.AddHeader("BoxApi", string.Format("shared_link={0}", session.SharedLink));
                }
            }
            else
            {
                request = request.AddHeader("BoxApi", string.Format("shared_access_code={0}", session.SharedAccessCode));
            }

            return request;
        }

        /// <summary>
        /// Builds the get user.
        /// </summary>
        /// <returns>IRestRequest.</returns>
        internal static IRestRequest BuildGetUser()
        {
            return new RestRequest("users/me").AddParameter("fields", UserFields);
        }

        /// <summary>
        /// Builds the update file information to remove the shared link.
        /// </summary>
        /// <param name="id">The file id.</param>
        /// <returns>IRestRequest.</returns>
        internal static IRestRequest BuildUpdateFileInformationRemoveSharedLink(string id)
        {
            // AddUrlSegment replaces the {file id} token, so the segment name must match it
            // exactly, space included. RequestFormat is set in the initializer, before AddBody
            // serializes the body.
            var result = new RestRequest("files/{file id}", Method.PUT) { RequestFormat = DataFormat.Json }
                .AddUrlSegment("file id", id)
                .AddBody(new
                {
                    shared_link = (object)null
                });

            return result;
        }

        /// <summary>
        /// Builds the update folder information to get the shared link.
        /// </summary>
        /// <param name="id">The folder id.</param>
        /// <returns>IRestRequest.</returns>
        internal static IRestRequest BuildUpdateFolderInformationCreateSharedLink(string id)
        {
            // Same segment rule as above; the body is an empty shared_link object.
            var result = new RestRequest("folders/{folder id}", Method.PUT) { RequestFormat = DataFormat.Json }
                .AddUrlSegment("folder id", id)
                .AddBody(new
                {
                    shared_link = new { }
                });

            return result;
        }

        /// <summary>
        /// Builds the event options.
        /// </summary>
        /// <returns>IRestRequest.</returns>
        internal static IRestRequest BuildEventOptions()
        {
            var request = new RestRequest("events", Method.OPTIONS);

            return request;
        }

        /// <summary>
        /// Creates the request to lock a file.
        /// </summary>
        /// <param name="id">The file id.</param>
        /// <returns>
        /// The <see cref="IRestRequest"/>.
        /// </returns>
        internal static IRestRequest Lock(string id)
        {
            // RequestFormat and JsonSerializer are set before AddBody, which serializes the body
            // with them.
            var request =
                new RestRequest(string.Format("files/{0}", id), Method.PUT)
                {
                    RequestFormat = DataFormat.Json,
                    JsonSerializer = new BoxJsonDeserializer(NullValueHandling.Ignore)
                };

            // IsDownloadPrevented is false, so the lock leaves downloads allowed.
            var setLock = new BoxSetLock
            {
                Lock = new BoxSetLock.BoxLock
                {
                    Type = "lock",
                    IsDownloadPrevented = false
                }
            };

            request.AddBody(setLock);

            return request;
        }

        /// <summary>
        /// Creates the request to unlock a file.
        /// </summary>
        /// <param name="id">The file id.</param>
        /// <returns>
        /// The <see cref="IRestRequest"/>.
        /// </returns>
        internal static IRestRequest Unlock(string id)
        {
            // Include keeps the null Lock property in the JSON body. Under Ignore, as Lock uses,
            // the property would be left out of the body.
            var request =
                new RestRequest(string.Format("files/{0}", id), Method.PUT)
                {
                    RequestFormat = DataFormat.Json,
                    JsonSerializer = new BoxJsonDeserializer(NullValueHandling.Include)
                };

            var setLock = new BoxSetLock
            {
                Lock = null
            };

            request.AddBody(setLock);

            return request;
        }

        /// <summary>
        /// Builds the pre flight request - new file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="parentId">The parent id.</param>
        /// <param name="fileSize"> The size of the file.</param>
        /// <returns>IRestRequest.</returns>
        internal static IRestRequest BuildPreFlightRequestNewFile(string fileName, string parentId, long fileSize)
        {
            // This OPTIONS request carries the name, parent and size in a JSON body for the check.
            var request = new RestRequest("files/content", Method.OPTIONS) { RequestFormat = DataFormat.Json }
                .AddBody(new
                {
                    name = fileName,
                    parent = new { id = parentId },
                    size = fileSize
                });

            return request;
        }

        /// <summary>
        /// Builds the pre flight request - new version
        /// </summary>
        /// <param name="session">The <see cref="FileSession"/>.</param>
        /// <param name="fileSize">Size of the file.</param>
        /// <returns>
        /// The <see cref="IRestRequest" />.
        /// </returns>
        internal static IRestRequest BuildPreFlightRequestNewVersion(FileSession session, long fileSize)
        {
            var request = new RestRequest(string.Format("files/{0}/content", session.FileID), Method.OPTIONS);

            // Same header rule as in BoxV2: a header is added only when SharedLink is set, and the
            // access code takes precedence.
            if (session.SharedLink != null)
            {
                if (session.SharedAccessCode == null)
                {
                    request.AddHeader("BoxApi", string.Format("shared_link={0}", session.SharedLink));
                }
                else
                {
                    request.AddHeader("BoxApi", string.Format("shared_access_code={0}", session.SharedAccessCode));
                }
            }

            // RequestFormat is set before AddBody so the size is sent as JSON.
            request.RequestFormat = DataFormat.Json;
            request.AddBody(
                new
                {
                    size = fileSize
                });

            return request;
        }
    }
}
