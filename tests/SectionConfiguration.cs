namespace Box.FileSharing.Providers.V2.Tests
{
    using System.Collections.Specialized;
    using Box.Utilities.Configuration;

    /// <summary>
    /// A configuration whose "api/v2" section the test gives
    /// </summary>
    internal class SectionConfiguration : IConfigurationManagerWrapper
    {
        /// <summary>
        /// The "api/v2" section
        /// </summary>
        private readonly NameValueCollection section = new NameValueCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionConfiguration" /> class
        /// </summary>
        /// <param name="clientId">The client id, or empty</param>
        /// <param name="clientSecret">The client secret, or empty</param>
        /// <param name="baseUrl">The base of the three URLs</param>
        public SectionConfiguration(string clientId, string clientSecret, string baseUrl)
        {
            section["clientId"] = clientId;
            section["clientSecret"] = clientSecret;
            section["authenticationBaseUrl"] = baseUrl;
            section["contentBaseUrl"] = baseUrl + "/2.0";
            section["uploadBaseUrl"] = baseUrl + "/upload/2.0";
        }

        /// <summary>
        /// Gets the "api/v2" section
        /// </summary>
        /// <param name="sectionName">The section's path</param>
        /// <returns>The section, or null for another name</returns>
        public NameValueCollection GetSection(string sectionName)
        {
            return sectionName == "api/v2" ? section : null;
        }
    }
}
