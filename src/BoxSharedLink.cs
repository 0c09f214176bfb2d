namespace Box.FileSharing.Providers.V2
{
    using Newtonsoft.Json;

    /// <summary>
    /// The shared link of an item
    /// </summary>
    public class BoxSharedLink
    {
        /// <summary>
        /// Gets or sets the link's URL
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
