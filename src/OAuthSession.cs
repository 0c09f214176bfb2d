namespace Box.FileSharing.Providers.V2
{
    using Newtonsoft.Json;

    /// <summary>
    /// The tokens of a signed-in session
    /// </summary>
    public class OAuthSession
    {
        /// <summary>
        /// Gets or sets the access token
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// Gets or sets the access token's lifetime in seconds
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        /// <summary>
        /// Gets or sets the refresh token
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Gets or sets the token type, "bearer"
        /// </summary>
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
    }
}
