namespace Box.FileSharing.Providers.V2
{
    using System.Net;

    /// <summary>
    /// V2 client information
    /// </summary>
    public class V2ClientInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="V2ClientInfo" /> class
        /// </summary>
        /// <param name="clientId">The client id</param>
        /// <param name="clientSecret">The client secret</param>
        /// <param name="authenticationNetworkDomain">The API base url</param>
        /// <param name="contentNetworkDomain">The Content network address</param>
        /// <param name="uploadNetworkDomain">The Upload network address</param>
        /// <remarks>This constructor should not be called directly</remarks>
        public V2ClientInfo(string clientId, string clientSecret, string authenticationNetworkDomain, string contentNetworkDomain, string uploadNetworkDomain)
        {
            // Arguments map by position: authenticationNetworkDomain to AuthenticationBaseUrl,
            // contentNetworkDomain to ContentBaseUrl, uploadNetworkDomain to UploadBaseUrl.
            // ClientId and ClientSecret are fixed after this; the URLs, Proxy and UserAgent stay
            // settable.
            ClientId = clientId;
            ClientSecret = clientSecret;
            AuthenticationBaseUrl = authenticationNetworkDomain;
            // ContentBaseUrl is the base for REST calls and downloads in BoxV2.
            ContentBaseUrl = contentNetworkDomain;
            UploadBaseUrl = uploadNetworkDomain;
        }

        /// <summary>
        /// Gets the client id
        /// </summary>
        public string ClientId { get; private set; }

        /// <summary>
        /// Gets the client secret
        /// </summary>
        public string ClientSecret { get; private set; }

        /// <summary>
        /// Gets or sets the proxy
        /// </summary>
        public IWebProxy Proxy { get; set; }

        /// <summary>
        /// Gets or sets the user agent
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// Gets or sets the API network address
        /// </summary>
        public string AuthenticationBaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the content network address
        /// </summary>
        public string ContentBaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the upload network address
        /// </summary>
        public string UploadBaseUrl { get; set; }
    }
}
