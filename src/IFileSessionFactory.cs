namespace Box.FileSharing.Providers.V2
{
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using Utilities.IO;

    /// <summary>
    /// Factory for creating V2 file sessions
    /// </summary>
    public interface IFileSessionFactory
    {
        /// <summary>
        /// Gets the service instance
        /// </summary>
        /// <param name="fileId">The file id</param>
        /// <param name="uniqueId">The session unique id</param>
        /// <param name="fileIOManagerFactory">file IO manager factory used to acquire IO manager</param>
        /// <param name="sharedLink">The shared link, if used</param>
        /// <param name="sharedAccessCode">The shared access code, if used</param>
        /// <returns>A <see cref="FileSession"/> object</returns>
        FileSession GetServiceInstance(string fileId, string uniqueId, IIOManagerFactory fileIOManagerFactory, string sharedLink = null, string sharedAccessCode = null);

        /// <summary>
        /// Gets a session from serialized parameters
        /// </summary>
        /// <param name="fileId">The file id</param>
        /// <param name="parameters">The serialized value</param>
        /// <param name="uniqueFileId">The file id needed for AOC/not needed for CloudContent</param>
        /// <returns>The configured file session</returns>
        FileSession GetServiceInstance(string fileId, JObject parameters, string uniqueFileId);
    }
}
