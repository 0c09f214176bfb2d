using RestSharp;
using Bgp;
using Newtonsoft.Json;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// Factory class to assist with creating various aspects of a V2 API client 
	/// 
	/// </summary>
	public class RestClientFactory : IRestClientFactory
	{
		public static IRestClient CreateClient(string url, V2ClientInfo client_info)
		{
			var restClient = new RestClient(url)
			{
				Proxy = client_info.Proxy,
			};
			// RestSharp's default user agent is kept when the client info has none.
			restClient.UserAgent = client_info.UserAgent ?? restClient.UserAgent;
			// Routes JSON responses through BoxJsonDeserializer so BoxResource payloads get their
			// concrete type.
			restClient.AddHandler("application/json", new BoxJsonDeserializer());
			return restClient;
		}

		public IRestClient CreateRestClient(string url, V2ClientInfo client_info)
		{
			return CreateClient(url, client_info);
		}
	}
}
