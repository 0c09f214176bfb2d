namespace Box.FileSharing.Providers.V2
{
    /// <summary>
    /// Enum AuthorizationErrorCode
    /// </summary>
    public enum AuthorizationErrorCode
    {
        /// <summary>
        /// The invalid request
        /// </summary>
        InvalidRequest = 0,
        /// <summary>
        /// The unsupported response type
        /// </summary>
        UnsupportedResponseType = 1,
        /// <summary>
        /// The access denied
        /// </summary>
        AccessDenied = 2,
        /// <summary>
        /// The server error
        /// </summary>
        ServerError = 3
    }
}
