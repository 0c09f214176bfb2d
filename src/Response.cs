namespace Box.FileSharing.Providers.V2
{
    using System.Net;

    /// <summary>
    /// The outcome of a request
    /// </summary>
    public class Response
    {
        /// <summary>
        /// Gets or sets the HTTP status code
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the request succeeded
        /// </summary>
        public bool Success { get; set; }
    }
}
