namespace Box.FileSharing.Providers.V2
{
    /// <summary>
    /// The result of asking for a file's information
    /// </summary>
    public enum GetFileInformationResult
    {
        /// <summary>
        /// The file was found
        /// </summary>
        Success,

        /// <summary>
        /// The file does not exist or may not be seen
        /// </summary>
        NotFound,

        /// <summary>
        /// The file is in the trash
        /// </summary>
        FileTrashed,

        /// <summary>
        /// The session's token is not accepted
        /// </summary>
        Unauthorized
    }
}
