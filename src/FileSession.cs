using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using Box.Utilities.IO;
using Box.Utilities;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// Class that provides utility functions regarding the current file.
	/// </summary>
	public class FileSession
	{
		private const string AccessTokenStr = "access_token";
		private const string ExpiresInStr = "expires_in";
		private const string RefreshTokenStr = "refresh_token";
		private const string TokenTypeStr = "token_type";
		private const string Trashed = "trashed";

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="clientInfo">Information about the current client.</param>
		/// <param name="fileID">The id of the seesionized file. This can be null for sesionless files.</param>
		/// <param name="uniqueFileId">The unique file Id of the session file. GUID for sessionless files.</param>
		/// <param name="sharedLink">The shared link obtained from the Box server for this file.</param>
		/// <param name="sharedAccessCode">A code required to access the shared link.</param>
		public FileSession(V2ClientInfo clientInfo, string fileID, string uniqueFileId, string sharedLink, string sharedAccessCode)
		{
			// FileID and the other arguments may be null; only clientInfo is checked.
			if (clientInfo == null) throw new ArgumentNullException();

			ClientInfo = clientInfo;
			FileID = fileID;
			UniqueFileId = uniqueFileId;
			SharedLink = sharedLink;
            SharedAccessCode = sharedAccessCode;
			Deserializer = new BoxJsonDeserializer();
		}

		/// <summary>
		/// The id of the seesionized file. This can be null for sesionless files.
		/// </summary>
		public string FileID { get; private set; }

		/// <summary>
		/// The unique file Id of the session file. GUID for sessionless files.
		/// </summary>
		public string UniqueFileId { get; set; }
		
		/// <summary>
		/// The shared link obtained from the Box server for this file.
		/// </summary>
		public string SharedLink { get; set; }

		/// <summary>
		/// A code required to access the shared link.
		/// </summary>
		public string SharedAccessCode { get; set; }

		/// <summary>
		/// The current session token.
		/// </summary>
		public OAuthSession Token { get; set; }

		/// <summary>
		/// Information about the current client.
		/// </summary>
		public V2ClientInfo ClientInfo { get; private set; }

		/// <summary>
		/// Deserializer for Box objects.
		/// </summary>
		public IDeserializer Deserializer { get; private set; }

		/// <summary>
		/// Factory used to create FileInformation objects.  
		/// </summary>
		public IIOManagerFactory IOManagerFactory { get; set; }
		
		[ExcludeFromCodeCoverage]
		public static FileSession Create(string authorizationCode, V2ClientInfo clientInfo, string fileID, string uniqueFileID, string sharedLink, string sharedAccessCode)
		{
			var instance = new FileSession(clientInfo, fileID, uniqueFileID, sharedLink, sharedAccessCode);
			instance.DownloadTokens(authorizationCode);
			return instance;		
		}

		[ExcludeFromCodeCoverage]
		public IBoxResponse<OAuthSession> AuthorizeClient(string authorizationCode)
		{
			// Token is assigned even when the request fails, so it can become null. DownloadTokens
			// checks response.Success before persisting.
			var tokenResponse = BoxV2.GetInstance().ExecuteOAuth2<OAuthSession>(() =>
			{
				var request = new RestRequest("token", Method.POST);
				request.AddParameter("grant_type", "authorization_code");
				request.AddParameter("code", authorizationCode);
				request.AddParameter("redirect_uri", "https://www.box.com/");
				request.AddParameter("client_id", ClientInfo.ClientId);
				request.AddParameter("client_secret", ClientInfo.ClientSecret);

				return request;
			}, string.Format("{0}/oauth2", ClientInfo.AuthenticationBaseUrl), this);

			Token = tokenResponse.ResponseObject;
			return tokenResponse;
		}

		public OAuthSession GetToken(string uniqueFileId, string fileId)
		{
			Bgp.Logging.Debug("[FileSession GetToken] For fileId " + uniqueFileId);

			OAuthSession session = null;
			// The only case that returns null. If the folder exists but the file cannot be read, a
			// FileSessionInvalidStateException is thrown.
			if (!TokenFolderExists(uniqueFileId))
			{
				Bgp.Logging.Debug("[FileSession GetToken] Metadata folder doesn't exists");
				return null;
			}

			if (!File.Exists(GetTokenPath(uniqueFileId)))
			{
				Bgp.Logging.Debug("[FileSession GetToken] Token file doesn't exist");

				// Writes the in-memory token to disk first so the read below finds a file. Without
				// a token, opening the missing file throws and is wrapped.
				if (Token != null)
				{
					Bgp.Logging.Debug("[FileSession GetToken] ... but token exists, trying to run SetToken...");
					UniqueFileId = uniqueFileId;
					SetToken();
				}
			}

			try
			{
				using (TextReader reader = new StreamReader(GetTokenPath(uniqueFileId)))
				{
					var encryptedLine = reader.ReadLine();

					// A decryption failure and a JSON/field failure both land in the legacy path.
					// The legacy layout is four lines: access token, expires-in, refresh token,
					// token type.
					try // It could be old legacy unencrypted token, so try to decrypt and if it fails try that approach.
					{
						// JSON
						JObject o = JObject.Parse(Cryptographer.Decrypt(encryptedLine));
						session = new OAuthSession()
						{
							AccessToken = o[AccessTokenStr].ToString(),
							ExpiresIn = int.Parse(o[ExpiresInStr].ToString()),
							RefreshToken = o[RefreshTokenStr].ToString(),
							TokenType = o[TokenTypeStr].ToString()
						};
						Bgp.Logging.Debug("[FileSession GetToken] Token decrypted and read from metadata");
					}
					catch (Exception e)
					{
						Bgp.Logging.Warning("Decryption failed, falling back to previous token format");
						Bgp.Logging.LogException(e, string.Empty, Bgp.Logging.LogLevel.Warning);

						// Legacy version (was CSV based)
						session = new OAuthSession()
						{
							AccessToken = encryptedLine,
							ExpiresIn = int.Parse(reader.ReadLine()),
							RefreshToken = reader.ReadLine(),
							TokenType = reader.ReadLine()
						};
						Bgp.Logging.Debug("[FileSession GetToken] Token read from metadata");
					}
				}
			}
			catch (Exception e)
			{
				// A failed int.Parse in the legacy read also ends up here.
				throw new FileSessionInvalidStateException("Exception thrown while obtaining token for " + uniqueFileId + " for FileID: " + fileId, e);
			}

			Token = session;
			return session;
		}
		
		/// <summary>
		/// With no argument, the current Token is written. The path comes from the UniqueFileId
		/// property, not from FileID.
		/// </summary>
		public void SetToken(OAuthSession token = null)
		{
			Bgp.Logging.Debug("[FileSession SetToken] For fileId " + UniqueFileId);

			if (token == null)
			{
				token = Token;
			}

			var fileInfo = new FileInfo(GetTokenPath(UniqueFileId));
			if (!fileInfo.Directory.Exists)
			{
				Bgp.Logging.Debug("[FileSession SetToken] metadata folder missing, creating...");
				fileInfo.Directory.Create();
			}

			var json = new JObject {
				{ AccessTokenStr, token.AccessToken },
				{ ExpiresInStr, token.ExpiresIn },
				{ RefreshTokenStr, token.RefreshToken },
				{ TokenTypeStr, token.TokenType }
			};

			// Opening with append=false truncates the file before encryption runs. If Encrypt
			// throws, the failure is only logged and the token file is left empty.
			using (TextWriter writer = new StreamWriter(fileInfo.FullName, false))
			{
				try
				{
					var encryptedToken = Cryptographer.Encrypt(json.ToString());
					writer.WriteLine(encryptedToken);
					writer.Close();
					Bgp.Logging.Debug("[FileSession SetToken] Token saved to metadata");
				}
				catch (Exception e)
				{
					Bgp.Logging.LogException(e, "Encryption process for token failed, token has not been saved", Bgp.Logging.LogLevel.Warning);
				}
			}
		}
		
		[ExcludeFromCodeCoverage]
		public bool RefreshToken()
		{
			Bgp.Logging.Info("[FileSession RefreshToken]");

			var tokenResponse = BoxV2.GetInstance().ExecuteOAuth2<OAuthSession>(() =>
			{
				var request = new RestRequest("token", Method.POST);
				request.AddParameter(RefreshTokenStr, Token.RefreshToken);
				request.AddParameter("grant_type", RefreshTokenStr);
				request.AddParameter("client_id", ClientInfo.ClientId);
				request.AddParameter("client_secret", ClientInfo.ClientSecret);

				return request;
			},
			string.Format("{0}/oauth2", ClientInfo.AuthenticationBaseUrl), this);

			// A refresh requires 200 with a body. On any other result Token and the stored file
			// stay unchanged and false is returned.
			if (tokenResponse.StatusCode == HttpStatusCode.OK && tokenResponse.ResponseObject != null)
			{
				Token = tokenResponse.ResponseObject;
				SetToken(Token);
				return true;
			}

			Bgp.Logging.Error("[FileSession RefreshToken] Process failed");
			return false;
		}

		[ExcludeFromCodeCoverage]
		public void RefreshTokens(string authCode, string uniqueFileId)
		{
			// DownloadTokens writes under UniqueFileId, so it is set first for the read-back to
			// find the token under the uniqueFileId argument.
			UniqueFileId = uniqueFileId;
			DownloadTokens(authCode);
			Token = GetToken(uniqueFileId, FileID);
		}

		public virtual GetCurrentUserResult GetCurrentUser(out BoxUser user, IBoxV2 box_v2 = null)
		{
			user = null;

			//if the optional box_v2 is not specified, use the default
			IBoxV2 client = box_v2 ?? BoxV2.GetInstance();

			try
			{
				var getUserResponse = client.GetUser(this);

				// A 401 is treated as Unauthorized whether it comes back as a status or as a
				// BoxException. Any other BoxException is rethrown wrapped.
				if (getUserResponse.StatusCode == HttpStatusCode.Unauthorized)
					return GetCurrentUserResult.Unauthorized;

				user = getUserResponse.ResponseObject;

				return GetCurrentUserResult.Success;
			}
			catch (BoxException e)
			{
				if (e.StatusCode == HttpStatusCode.Unauthorized)
					return GetCurrentUserResult.Unauthorized;

				throw new BoxClientServiceException(e.Message, e);
			}
		}

		public virtual GetFileInformationResult GetFileInformation(out BoxFile file, IBoxV2 box_v2 = null)
		{
			file = null;

			//if the optional box_v2 is not specified, use the default
			IBoxV2 client = box_v2 ?? BoxV2.GetInstance();

			try
			{
				var response = client.GetFileInformation(this);

				if (response.StatusCode == HttpStatusCode.Unauthorized)
					return GetFileInformationResult.Unauthorized;

				file = response.ResponseObject;

				return GetFileInformationResult.Success;
			}
			catch (BoxException e)
			{
				// A 404 whose error code is "trashed" means the file is in the trash. 403 is
				// reported as NotFound, so callers cannot tell it apart from a missing file.
				if (e.StatusCode == HttpStatusCode.NotFound)
				{
					if (e.BoxExceptionObject != null && e.BoxExceptionObject.Code == Trashed)
						return GetFileInformationResult.FileTrashed;

					return GetFileInformationResult.NotFound;
				}

				if (e.StatusCode == HttpStatusCode.Unauthorized)
					return GetFileInformationResult.Unauthorized;

				if (e.StatusCode == HttpStatusCode.Forbidden)
					return GetFileInformationResult.NotFound;

				throw new BoxClientServiceException(e.Message, e);
			}
		}

		public long GetFileLength(string filePath)
		{
			// With no factory set this returns 0, the same value an empty file gives.
			if (IOManagerFactory == null)
			{
				return 0;
			}

			return IOManagerFactory.CreateFileInfo(filePath).Length;
		}

		private static bool TokenFolderExists(string uniqueFileId)
		{
			return Directory.Exists(GetDocumentFolder(uniqueFileId));
		}

		private static string GetTokenPath(string uniqueFileId)
		{
			return Path.Combine(GetDocumentFolder(uniqueFileId), ".metadata", "token");
		}

		/// <summary>
		/// The id is resolved to a full path and must stay inside the Documents folder. For
		/// example, "abc" gives "%LOCALAPPDATA%\Box\Box Edit\Documents\abc", while "..\x" resolves
		/// outside it and throws. The trailing separator in the prefix check also rejects sibling
		/// folders such as "Documents2".
		/// </summary>
		private static string GetDocumentFolder(string uniqueFileId)
		{
			var baseFolder = Path.GetFullPath(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Box\\Box Edit\\Documents"));
			var folder = Path.GetFullPath(Path.Combine(baseFolder, uniqueFileId));
			var basePrefix = baseFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

			if (!folder.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
			{
				throw new FileSessionInvalidStateException("Invalid unique file id: " + uniqueFileId);
			}

			return folder;
		}
		
		private void DownloadTokens(string authCode)
		{
			IBoxResponse<OAuthSession> response;

			try
			{
				response = AuthorizeClient(authCode);
			}
			catch (Exception e)
			{
				throw new BoxClientServiceException("Unable to obtain an access token.", e);
			}

			if (response.Success)
			{
				Token = response.ResponseObject;
				SetToken(Token);
			}
			else
			{
				throw new BoxClientServiceException(
					string.Format("Unable to obtain an access token. Request failed with status code '{0}'.", response.StatusCode));
			}
		}
	}
}
