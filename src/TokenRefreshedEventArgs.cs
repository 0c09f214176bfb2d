/*
 * Carries the OAuthSession from a token refresh to event handlers; the token is set only in the
 * constructor.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Serializers;
using RestSharp.Deserializers;

namespace Box.FileSharing.Providers.V2
{
	public class TokenRefreshedEventArgs : System.EventArgs
	{
		public TokenRefreshedEventArgs(OAuthSession token)
		{
			Token = token;
		}

		public OAuthSession Token { get; private set; }
	}
}
