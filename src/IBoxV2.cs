namespace Box.FileSharing.Providers.V2
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for V2 Box calls
    /// </summary>
    public interface IBoxV2
    {
        /// <summary>
        /// Upload a file Async
        /// </summary>
        /// <param name="session">The user session</param>
        /// <param name="path">Local file location</param>
        /// <param name="fileName">File name to be used in destination folder</param>
        /// <param name="destination">Destination <see cref="BoxFolder"/> to receive the file</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="progress">The progress</param>
        /// <param name="preflightResult">The result of the new version preflight check - contains explicit content URI</param>
        /// <param name="sha1">The SHA1 value of the file</param>
        /// <returns>The <see cref="BoxFile"/></returns>
        Task<IBoxResponse<BoxFile>> UploadFile(FileSession session, string path, string fileName, BoxFolder destination, CancellationToken cancellationToken, IBoxProgress<int> progress, BoxPreflightCheck preflightResult, string sha1);

        /// <summary>
        /// Downloads a file
        /// </summary>
        /// <param name="session">The user context</param>
        /// <param name="fileName">The name of the file to be downloaded</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="progress">The progress object</param>
        /// <param name="versionId">The version of the file to be downloaded</param>
        /// <returns>The <see cref="Task"/></returns>
        Task DownloadFile(FileSession session, string fileName, CancellationToken cancellationToken, IBoxProgress<int> progress, string versionId);

        /// <summary>
        /// Perform a preflight check for a new file
        /// </summary>
        /// <param name="session">The user session</param>
        /// <param name="fileName">The name of the file to be uploaded</param>
        /// <param name="parentId">The destination folder id</param>
        /// <param name="size">The size of the file</param>
        /// <param name="preflightResult">The preflight result</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="RestSharp.IRestClient"/></param>
        /// <returns>The response</returns>
        IBoxResponse<bool> PreFlightNewFile(FileSession session, string fileName, string parentId, long size, out BoxPreflightCheck preflightResult, IRestClientFactory factory = null);

        /// <summary>
        /// Perform a preflight check for a upload on an existing file
        /// </summary>
        /// <param name="session">The user session</param>
        /// <param name="size">The size of the file</param>
        /// <param name="preflightResult">The preflight result</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="RestSharp.IRestClient"/></param>
        /// <returns>The response</returns>
        IBoxResponse<bool> PreFlightNewVersion(FileSession session, long size, out BoxPreflightCheck preflightResult, IRestClientFactory factory = null);

        /// <summary>
        /// Upload a file new version Async
        /// </summary>
        /// <param name="session">The user session</param>
        /// <param name="path">Local file location</param>
        /// <param name="fileName">File name to be used in destination folder</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="progress">The progress</param>
        /// <param name="preflightResult">The result of the new version preflight check - contains explicit content URI</param>
        /// <param name="sha1">The SHA1 value of the file</param>
        /// <returns>The <see cref="BoxFile"/></returns>
        Task<IBoxResponse<BoxFile>> UploadNewVersion(FileSession session, string path, string fileName, CancellationToken cancellationToken, IBoxProgress<int> progress, BoxPreflightCheck preflightResult, string sha1);

        /// <summary>
        /// Return information about a file, media file, or web link.
        /// </summary>
        /// <param name="session">The file session information</param>
        /// <returns>The information</returns>
        IBoxResponse<BoxFile> GetFileInformation(FileSession session);

        /// <summary>
        /// Gets user information
        /// </summary>
        /// <param name="session">The user context</param>
        /// <param name="factory">The <see cref="IRestClientFactory"/> to be used to create a <see cref="RestSharp.IRestClient"/></param>
        /// <returns>A user response</returns>
        IBoxResponse<BoxUser> GetUser(FileSession session, IRestClientFactory factory = null);
    }
}
