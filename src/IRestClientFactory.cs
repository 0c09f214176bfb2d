namespace Box.FileSharing.Providers.V2
{
    using RestSharp;

    /// <summary>
    /// Interface IRestClientFactory
    /// </summary>
    public interface IRestClientFactory
    {
        /// <summary>
        /// Creates the rest client.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="client_info">The client_info.</param>
        /// <returns>The <see cref="IRestClient"/></returns>
        IRestClient CreateRestClient(string url, V2ClientInfo client_info);
    }
}
