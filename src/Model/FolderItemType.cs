namespace Box.FileSharing.Providers.V2.Model
{
    /// <summary>
    /// Enum FolderItemType
    /// </summary>
    internal enum FolderItemType
    {
        /// <summary>
        /// The folder
        /// </summary>
        folder = 0,
        /// <summary>
        /// The file
        /// </summary>
        file = 1,
        /// <summary>
        /// The web_link
        /// </summary>
        web_link = 2
    }
}
