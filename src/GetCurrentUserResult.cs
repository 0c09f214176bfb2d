namespace Box.FileSharing.Providers.V2
{
    /// <summary>
    /// The result of asking for the current user
    /// </summary>
    public enum GetCurrentUserResult
    {
        /// <summary>
        /// The user was found
        /// </summary>
        Success,

        /// <summary>
        /// The session's token is not accepted
        /// </summary>
        Unauthorized
    }
}
