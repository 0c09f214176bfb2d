namespace Box.FileSharing.Providers.V2
{
    using Newtonsoft.Json;

    /// <summary>
    /// The answer to a preflight check of an upload
    /// </summary>
    public class BoxPreflightCheck
    {
        /// <summary>
        /// Gets or sets the URL that the upload is sent to
        /// </summary>
        [JsonProperty("upload_url")]
        public string UploadUrl { get; set; }
    }
}
