// Stand-in for the host program's Box.Utilities.Net library: the automatic proxy.
namespace Box.Utilities.Net
{
    using System;
    using System.Net;

    /// <summary>
    /// A proxy that follows the system's proxy settings
    /// </summary>
    public class AutoProxy : IWebProxy
    {
        /// <summary>
        /// The system proxy
        /// </summary>
        private readonly IWebProxy systemProxy = WebRequest.GetSystemWebProxy();

        /// <summary>
        /// Gets or sets the credentials sent to the proxy
        /// </summary>
        public ICredentials Credentials
        {
            get { return systemProxy.Credentials; }
            set { systemProxy.Credentials = value; }
        }

        /// <summary>
        /// Gets the proxy for a destination
        /// </summary>
        /// <param name="destination">The destination</param>
        /// <returns>The proxy's address, or the destination itself when no proxy is used</returns>
        public Uri GetProxy(Uri destination)
        {
            return systemProxy.GetProxy(destination);
        }

        /// <summary>
        /// Tells whether a destination bypasses the proxy
        /// </summary>
        /// <param name="host">The destination</param>
        /// <returns>True when no proxy is used for it</returns>
        public bool IsBypassed(Uri host)
        {
            return systemProxy.IsBypassed(host);
        }
    }
}
