// Stand-in for the host program's Box.Edit.Abstractions library: the registry values it reads.
namespace Box.Edit.Abstractions
{
    /// <summary>
    /// The registry values that override the configured base URLs
    /// </summary>
    public enum BoxEditRegistryValueName
    {
        /// <summary>
        /// The authentication base URL
        /// </summary>
        AuthenticationBaseUrl,

        /// <summary>
        /// The content base URL
        /// </summary>
        ContentBaseUrl,

        /// <summary>
        /// The upload base URL
        /// </summary>
        UploadBaseUrl
    }
}
