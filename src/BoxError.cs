namespace Box.FileSharing.Providers.V2
{
    using Newtonsoft.Json;

    /// <summary>
    /// The error object that the content API answers with a failed call
    /// </summary>
    public class BoxError
    {
        /// <summary>
        /// Gets or sets the error code, such as "not_found" or "trashed"
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
