namespace Box.FileSharing.Providers.V2
{
    using Newtonsoft.Json;

    /// <summary>
    /// The body of a request that locks or unlocks a file
    /// </summary>
    public class BoxSetLock
    {
        /// <summary>
        /// Gets or sets the lock; null unlocks the file
        /// </summary>
        [JsonProperty("lock")]
        public BoxLock Lock { get; set; }

        /// <summary>
        /// A lock on a file
        /// </summary>
        public class BoxLock
        {
            /// <summary>
            /// Gets or sets the type, "lock"
            /// </summary>
            [JsonProperty("type")]
            public string Type { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the lock prevents downloads
            /// </summary>
            [JsonProperty("is_download_prevented")]
            public bool IsDownloadPrevented { get; set; }
        }
    }
}
