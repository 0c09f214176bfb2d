namespace Box.FileSharing.Providers.V2
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// An item of the content API: a file, a folder or a web link
    /// </summary>
    public class BoxResource
    {
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the creation time
        /// </summary>
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets the shared link, null when the item is not shared
        /// </summary>
        [JsonProperty("shared_link")]
        public BoxSharedLink SharedLink { get; set; }
    }
}
