using Box.Edit.Abstractions;
using Box.Utilities;
using Box.Utilities.Configuration;
using Box.Utilities.IO;
using Bgp;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// Factory class to assist with creating various aspects of a V2 API client 
	/// 
	/// </summary>
	public class ClientInfoFactory : IClientInfoFactory
	{
		/// <summary>
		/// Lets FileSessionFactory receive another IClientInfoFactory. This one reads
		/// configuration, registry and environment through BoxEditClientInfo.Create.
		/// </summary>
		public V2ClientInfo Create(IBoxEditEnvironment environment, IConfigurationManagerWrapper configurationManagerWrapper)
		{
			return BoxEditClientInfo.Create(environment, configurationManagerWrapper);
		}
	}
}
