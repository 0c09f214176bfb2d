namespace Box.FileSharing.Providers.V2
{
    using System;
    using System.Net;
    using Newtonsoft.Json;

    /// <summary>
    /// Thrown when a call of the content API fails
    /// </summary>
    public class BoxException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoxException" /> class
        /// </summary>
        /// <param name="content">The body of the answer</param>
        /// <param name="statusCode">The HTTP status code</param>
        public BoxException(string content, HttpStatusCode statusCode)
            : this(content, statusCode, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoxException" /> class
        /// </summary>
        /// <param name="content">The body of the answer</param>
        /// <param name="statusCode">The HTTP status code</param>
        /// <param name="errorMessage">The transport error, if any</param>
        /// <param name="innerException">The transport exception, if any</param>
        public BoxException(string content, HttpStatusCode statusCode, string errorMessage, Exception innerException)
            : base(errorMessage ?? content, innerException)
        {
            StatusCode = statusCode;
            try
            {
                BoxExceptionObject = JsonConvert.DeserializeObject<BoxError>(content ?? string.Empty);
            }
            catch (JsonException)
            {
                // Not the API's JSON error, so there is no error object.
            }
        }

        /// <summary>
        /// Gets the HTTP status code
        /// </summary>
        public HttpStatusCode StatusCode { get; private set; }

        /// <summary>
        /// Gets the API's error object, or null when the answer was not one
        /// </summary>
        public BoxError BoxExceptionObject { get; private set; }
    }
}
