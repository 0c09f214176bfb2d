namespace Box.FileSharing.Providers.V2
{
    using System;
    using Edit.Abstractions;
    using Utilities.Configuration;
    using Utilities.IO;

    /// <summary>
    /// Client info factory
    /// </summary>
    public interface IClientInfoFactory
    {
        /// <summary>
        /// Creates an instance of the <see cref="V2ClientInfo"/>
        /// </summary>
        /// <param name="environment">Environment to get customized client info</param>
        /// <param name="configurationManagerWrapper">Wrapper for the system configuration</param>
        /// <returns>The V2 client info</returns>
        V2ClientInfo Create(IBoxEditEnvironment environment, IConfigurationManagerWrapper configurationManagerWrapper);
    }
}
