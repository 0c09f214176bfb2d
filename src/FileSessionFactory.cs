/*
 * Keeps one FileSession per fileId for the life of the factory, each built with the client info
 * created once in the constructor. The first overload builds a session from a token already stored
 * on disk. The second takes an auth code from a JSON parameters object and, for a cached session,
 * exchanges it only when it differs from the last code recorded for that fileId. Both overloads
 * share the cache and lastUsedAuthCodes maps, which always receive the same keys together.
 */
using System.Collections.Generic;
using Box.Utilities.Configuration;
using Box.Utilities.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Box.Edit.Abstractions;
using System.Diagnostics.CodeAnalysis;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// This class is in change of knowing which information should be loaded depending on the 
	/// status of the currect file.
	/// </summary>
	public class FileSessionFactory : IFileSessionFactory
	{
		private readonly V2ClientInfo clientInfo;
		private readonly Dictionary<string, FileSession> cache = new Dictionary<string, FileSession>();
		/// <summary>
		/// The first overload records an empty string, so any later non-empty auth code for that
		/// fileId triggers RefreshTokens.
		/// </summary>
		private readonly Dictionary<string, string> lastUsedAuthCodes = new Dictionary<string, string>();

		/// <summary>
		/// Production constructor.
		/// </summary>
		public FileSessionFactory(IBoxEditEnvironment environment, IConfigurationManagerWrapper configurationManagerWrapper, IClientInfoFactory clientFactory)
		{
			clientInfo = clientFactory.Create(environment, configurationManagerWrapper);
		}

		public virtual FileSession GetServiceInstance(string fileId, string uniqueFileId, IIOManagerFactory fileIOManagerFactory, string sharedLink = null, string sharedAccessCode = null)
		{
			// A cached session is returned unchanged, so the other arguments, including a new
			// IOManagerFactory, are ignored.
			if (cache.ContainsKey(fileId))
			{
				return cache[fileId];
			}

			var instance = new FileSession(clientInfo, fileId, uniqueFileId, sharedLink, sharedAccessCode);
			// GetToken returns null when no token folder exists, and the session is still cached,
			// just without a token.
			instance.GetToken(uniqueFileId, fileId);
			instance.IOManagerFactory = fileIOManagerFactory;

			cache[fileId] = instance;
			lastUsedAuthCodes[fileId] = string.Empty;
			return instance;
		}

		[ExcludeFromCodeCoverage]
		public virtual FileSession GetServiceInstance(string fileId, JObject parameters, string uniqueFileId)
		{
			// A missing "auth_code" throws before the cache is touched.
			var authCode = parameters["auth_code"].ToString();
			var sharedLink = !string.IsNullOrEmpty(parameters.Value<string>("shared_link")) ? parameters["shared_link"].ToString() : null;
			var sharedAccessCode = !string.IsNullOrEmpty(parameters.Value<string>("shared_access_code")) ? parameters["shared_access_code"].ToString() : null;

			if (cache.ContainsKey(fileId))
			{
				var cachedInstance = cache[fileId];

				if (lastUsedAuthCodes[fileId] != authCode)
				{
					cachedInstance.RefreshTokens(authCode, uniqueFileId);
				}

				lastUsedAuthCodes[fileId] = authCode;

				// RefreshTokens already sets UniqueFileId, so this branch runs only when the code
				// was unchanged and the token must be rewritten under the new id.
				if (cachedInstance.UniqueFileId != uniqueFileId)
				{
					cachedInstance.UniqueFileId = uniqueFileId;
					cachedInstance.SetToken(cachedInstance.Token);
				}

				// Both are replaced on the cached path, even with null.
				cachedInstance.SharedLink = sharedLink;
				cachedInstance.SharedAccessCode = sharedAccessCode;

				return cachedInstance;
			}

			// Box doesn't allow duplicate auth codes
			var instance = FileSession.Create(authCode, clientInfo, fileId, uniqueFileId, sharedLink, sharedAccessCode);
			// Reached only if Create succeeded, because a failed token download throws before
			// anything is cached.
			cache[fileId] = instance;
			lastUsedAuthCodes[fileId] = authCode;
			return instance;
		}

	}
}
