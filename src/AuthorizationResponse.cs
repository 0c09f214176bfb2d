using Newtonsoft.Json;
using RestSharp;
using Newtonsoft.Json.Linq;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using System;
using RestSharp.Extensions;
using System.Diagnostics.CodeAnalysis;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// Object that represents a response to an authorization request.
	/// </summary>
	public class AuthorizationResponse : Response
	{
		/// <summary>
		/// The authorization code provided by Box if the authorization was
		/// granted successfully by the user.
		/// <para/>
		/// This code may be exchanged on subsequent requests for an access
		/// token and refresh token.
		/// </summary>
		public string AuthorizationCode { get; set; }

		/// <summary>
		/// An error if the user rejected the request to authorize and
		/// access their file.
		/// </summary>
		public AuthorizationError Error { get; set; }
	}
}
