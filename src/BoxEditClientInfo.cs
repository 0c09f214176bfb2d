/*
 * Builds the settings used for API calls. Client id and secret start from the compiled constants
 * and are replaced only by non-empty values in the "api/v2" configuration section. Each of the
 * three base URLs prefers a non-empty registry value and otherwise falls back to the matching
 * configuration entry. Create gathers every input, and the constructor passes them to the base
 * class before setting the proxy and user-agent. The three URL helpers share the static
 * registryUtilities instance.
 */
using Box.Edit.Abstractions;
using Box.Utilities.Configuration;
using Box.Utilities.Net;
using Box.Utilities.Util;
using System;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// All of the user-specific settings used by Box Edit when communicating with
	/// the Box Content API.
	/// <para />
	/// All instances of Box Edit will share the same Client ID and Client Secret.
	/// </summary>
	public class BoxEditClientInfo : V2ClientInfo
    {
        /// <summary>
        /// Static, so the one instance is shared by every client info and by the static URL helpers
        /// used during Create.
        /// </summary>
        private static RegistryUtilities registryUtilities = new RegistryUtilities();

		public BoxEditClientInfo(string clientId,
								string clientSecret,
								string authenticationNetworkDomain,
								string contentNetworkDomain,
								string uploadNetworkDomain,
								bool isPerMachine)
            : base(clientId, clientSecret, authenticationNetworkDomain, contentNetworkDomain, uploadNetworkDomain)
        {
            Proxy = new AutoProxy();
            // Arguments are placed out of index order: {0} is the product version, {3} the install
            // type, {1} the OS version and {2} the architecture. For example, isPerMachine true
            // gives "Box Edit/<version>/Msi;Windows/<os>;<arch>".
            UserAgent = string.Format("Box Edit/{0}/{3};Windows/{1};{2}",
            		System.Windows.Forms.Application.ProductVersion,
            		System.Environment.OSVersion.Version.ToString(),
                    Bgp.ExtendedWebClient.GetUserAgentArchitecture(),
            		isPerMachine ? Constants.PerMachineInstallation : Constants.PerUserInstallation);
        }

		/// <summary>
		/// Creates client info by taking inputs from the environment, app.config
		/// and default values.
		/// </summary>
		/// <param name="environment">Environment info on where the app is installed.</param>
		/// <param name="configurationManagerWrapper"></param>
		/// <returns>Client info.</returns>
		public static BoxEditClientInfo Create(IBoxEditEnvironment environment, IConfigurationManagerWrapper configurationManagerWrapper)
		{
			var clientId = Constants.ClientId;
			var clientSecret = Constants.ClientSecret;

			var section = configurationManagerWrapper.GetSection("api/v2");
			// A missing or empty entry leaves the compiled default in place.
			if (!string.IsNullOrEmpty((string)section["clientId"]))
			{
				clientId = (string)section["clientId"];
			}

			if (!string.IsNullOrEmpty((string)section["clientSecret"]))
			{
				clientSecret = (string)section["clientSecret"];
			}

			// The configuration value is only the fallback, because a non-empty registry value
			// takes precedence.
			var authenticationBaseUrl = GetAuthenticationBaseUrl(environment, (string)section["authenticationBaseUrl"]);
			var contentBaseUrl = GetContentBaseUrl(environment, (string)section["contentBaseUrl"]);
			var uploadBaseUrl = GetUploadBaseUrl(environment, (string)section["uploadBaseUrl"]);
			// Only the user-agent install type depends on this flag.
			var isPerMachine = environment.IsPerMachine();
			return new BoxEditClientInfo(clientId, clientSecret, authenticationBaseUrl, contentBaseUrl, uploadBaseUrl, isPerMachine);
		}

		/// <summary>
		/// Returns the registry value only when GetValue reports it was found and it is non-empty.
		/// An empty registry entry therefore cannot blank out the configured URL.
		/// </summary>
		private static string GetAuthenticationBaseUrl(IBoxEditEnvironment environment, string defaultAuthenticationBaseUrl)
		{
			string authenticationBaseUrl;
			if (registryUtilities.GetValue(environment.GetRegistryValuePath(BoxEditRegistryValueName.AuthenticationBaseUrl), out authenticationBaseUrl))
			{
				if (!string.IsNullOrEmpty(authenticationBaseUrl))
				{
					return authenticationBaseUrl;
				}
			}

			return defaultAuthenticationBaseUrl;
		}

		/// <summary>
		/// Same lookup order as the authentication URL: a non-empty registry value first, then the
		/// configured default.
		/// </summary>
		private static string GetContentBaseUrl(IBoxEditEnvironment environment, string defaultContentBaseUrl)
		{
			string contentBaseUrl;
			if (registryUtilities.GetValue(environment.GetRegistryValuePath(BoxEditRegistryValueName.ContentBaseUrl), out contentBaseUrl))
			{
				if (!string.IsNullOrEmpty(contentBaseUrl))
				{
					return contentBaseUrl;
				}
			}

			return defaultContentBaseUrl;
		}

		/// <summary>
		/// Same lookup order again, this time for the upload URL's registry value name.
		/// </summary>
		private static string GetUploadBaseUrl(IBoxEditEnvironment environment, string defaultUploadBaseUrl)
		{
			string uploadBaseUrl;
			if (registryUtilities.GetValue(environment.GetRegistryValuePath(BoxEditRegistryValueName.UploadBaseUrl), out uploadBaseUrl))
			{
				if (!string.IsNullOrEmpty(uploadBaseUrl))
				{
					return uploadBaseUrl;
				}
			}

			return defaultUploadBaseUrl;
        }
    }
}
