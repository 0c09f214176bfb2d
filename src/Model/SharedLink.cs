namespace Box.FileSharing.Providers.V2.Model
{
    /// <summary>
    /// Class SharedLink.
    /// </summary>
    internal class SharedLink
    {
        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string url { get; set; }
    }
}
