using Newtonsoft.Json;
using RestSharp;
using Newtonsoft.Json.Linq;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using RestSharp.Extensions;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// An error that may be returned in a response to an authorization request.
	/// </summary>
	public class AuthorizationError
	{
		/// <summary>
		/// An error code.
		/// </summary>
		public AuthorizationErrorCode Code { get; set; }

		/// <summary>
		/// The description of the error code.
		/// </summary>
		public string Description { get; set; }
	}
}
