// Stand-in for the host program's Bgp library: web client helpers.
namespace Bgp
{
    using System;

    /// <summary>
    /// Helpers for the program's web requests
    /// </summary>
    public static class ExtendedWebClient
    {
        /// <summary>
        /// Gets the architecture of the running process, for the user agent
        /// </summary>
        /// <returns>"x64" for a 64-bit process, else "x86"</returns>
        public static string GetUserAgentArchitecture()
        {
            return Environment.Is64BitProcess ? "x64" : "x86";
        }
    }
}
