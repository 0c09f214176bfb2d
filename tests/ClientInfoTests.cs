// The registry test changes a base URL that every client info reads, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Box.FileSharing.Providers.V2.Tests
{
    using Box.Edit.Abstractions;
    using Microsoft.Win32;
    using Xunit;

    /// <summary>
    /// Client settings from configuration, the registry and the built-in values
    /// </summary>
    public class ClientInfoTests
    {
        /// <summary>
        /// The key that BoxEditEnvironment(false) builds its paths under, since a per-user install
        /// roots them at HKEY_CURRENT_USER and appends the same program key.
        /// </summary>
        private const string ProgramKey = @"HKEY_CURRENT_USER\Software\Box\Box Edit";

        [Fact]
        public void ConfiguredClientWinsOverBuiltInValues()
        {
            var environment = new BoxEditEnvironment(false);

            var configured = new ClientInfoFactory().Create(environment, new SectionConfiguration("id", "secret", "http://localhost:1"));
            // An empty id and a null secret are both expected to fall back to the values in
            // Constants.
            var builtIn = new ClientInfoFactory().Create(environment, new SectionConfiguration(string.Empty, null, "http://localhost:1"));

            Assert.Equal("id", configured.ClientId);
            Assert.Equal("secret", configured.ClientSecret);
            Assert.Equal(Constants.ClientId, builtIn.ClientId);
            Assert.Equal(Constants.ClientSecret, builtIn.ClientSecret);
            // The proxy is expected to be an AutoProxy, which follows the system's proxy settings.
            Assert.IsType<Box.Utilities.Net.AutoProxy>(configured.Proxy);
        }

        [Fact]
        public void RegistryValueWinsOverConfigurationUnlessEmpty()
        {
            var environment = new BoxEditEnvironment(false);
            // The value names match the enum names, because GetRegistryValuePath formats the enum
            // value into the path; SetValue creates the key when it is missing.
            Registry.SetValue(ProgramKey, "ContentBaseUrl", "http://registry:2/2.0");
            // An empty registry value must not override the section, so the upload URL stays
            // baseUrl plus "/upload/2.0", and the authentication URL, never written, stays the
            // section's value.
            Registry.SetValue(ProgramKey, "UploadBaseUrl", string.Empty);
            try
            {
                var info = BoxEditClientInfo.Create(environment, new SectionConfiguration("id", "secret", "http://localhost:1"));

                Assert.Equal("http://registry:2/2.0", info.ContentBaseUrl);
                Assert.Equal("http://localhost:1/upload/2.0", info.UploadBaseUrl);
                Assert.Equal("http://localhost:1", info.AuthenticationBaseUrl);
            }
            finally
            {
                // Deleting the whole key, with no error when it is already gone, runs even after a
                // failed assert, so later tests read the section's URLs again.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Box\Box Edit", false);
            }
        }

        [Fact]
        public void UserAgentNamesInstallTypeAndArchitecture()
        {
            var configuration = new SectionConfiguration("id", "secret", "http://localhost:1");

            // Only the install type differs: per-user is expected to write "Exe" and per-machine
            // "Msi" into the user agent, which ends with x64 or x86 for the running process.
            var perUser = BoxEditClientInfo.Create(new BoxEditEnvironment(false), configuration);
            var perMachine = BoxEditClientInfo.Create(new BoxEditEnvironment(true), configuration);

            Assert.StartsWith("Box Edit/", perUser.UserAgent);
            Assert.Contains("/Exe;Windows/", perUser.UserAgent);
            Assert.Contains("/Msi;Windows/", perMachine.UserAgent);
            Assert.EndsWith(";" + Bgp.ExtendedWebClient.GetUserAgentArchitecture(), perUser.UserAgent);
        }
    }
}
