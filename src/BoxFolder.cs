namespace Box.FileSharing.Providers.V2
{
    using Newtonsoft.Json;

    /// <summary>
    /// A folder
    /// </summary>
    public class BoxFolder : BoxResource
    {
        /// <summary>
        /// Gets or sets a value indicating whether the folder has collaborators
        /// </summary>
        [JsonProperty("has_collaborations")]
        public bool HasCollaborators { get; set; }
    }
}
