// Stand-in for the host program's own configuration wrapper, which the host hands to the library.
namespace Box.Utilities.Configuration
{
    using System.Collections.Specialized;
    using System.Configuration;

    /// <summary>
    /// Reads sections of the running program's App.config
    /// </summary>
    public class ConfigurationManagerWrapper : IConfigurationManagerWrapper
    {
        /// <summary>
        /// Gets a section declared with a NameValueSectionHandler; a missing section is empty
        /// </summary>
        /// <param name="sectionName">The section's path, such as "api/v2"</param>
        /// <returns>The section's values by key</returns>
        public NameValueCollection GetSection(string sectionName)
        {
            return (NameValueCollection)ConfigurationManager.GetSection(sectionName) ?? new NameValueCollection();
        }
    }
}
