namespace Box.FileSharing.Providers.V2
{
    using Newtonsoft.Json;

    /// <summary>
    /// A file
    /// </summary>
    public class BoxFile : BoxResource
    {
        /// <summary>
        /// Gets or sets the size in bytes
        /// </summary>
        [JsonProperty("size")]
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the SHA1 of the current version
        /// </summary>
        [JsonProperty("sha1")]
        public string Sha1 { get; set; }

        /// <summary>
        /// Gets or sets the lock, null when the file is not locked
        /// </summary>
        [JsonProperty("lock")]
        public BoxSetLock.BoxLock Lock { get; set; }

        /// <summary>
        /// Gets or sets the current version, whose id selects it for a download
        /// </summary>
        [JsonProperty("file_version")]
        public BoxResource FileVersion { get; set; }
    }
}
