// Stand-in for the host program's Box.Utilities.Configuration library: access to the program's configuration.
namespace Box.Utilities.Configuration
{
    using System.Collections.Specialized;

    /// <summary>
    /// Reads sections of the program's configuration
    /// </summary>
    public interface IConfigurationManagerWrapper
    {
        /// <summary>
        /// Gets a configuration section of keys and values
        /// </summary>
        /// <param name="sectionName">The section's path, such as "api/v2"</param>
        /// <returns>The section's values by key</returns>
        NameValueCollection GetSection(string sectionName);
    }
}
