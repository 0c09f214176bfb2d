namespace Box.FileSharing.Providers.V2
{
    using System.Net;

    /// <summary>
    /// The answer to a call of the content API
    /// </summary>
    /// <typeparam name="T">The type of the answered object</typeparam>
    public interface IBoxResponse<T>
    {
        /// <summary>
        /// Gets the answered object
        /// </summary>
        T ResponseObject { get; }

        /// <summary>
        /// Gets the HTTP status code
        /// </summary>
        HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Gets a value indicating whether the call succeeded
        /// </summary>
        bool Success { get; }
    }
}
