// Stand-in for the host program's Box.Utilities.Util library: registry access.
namespace Box.Utilities.Util
{
    using Microsoft.Win32;

    /// <summary>
    /// Reads values from the registry
    /// </summary>
    public class RegistryUtilities
    {
        /// <summary>
        /// Reads a string value
        /// </summary>
        /// <param name="valuePath">The key's full path and the value name, joined by a backslash</param>
        /// <param name="value">The value read, or null</param>
        /// <returns>True when the value exists</returns>
        public bool GetValue(string valuePath, out string value)
        {
            var separator = valuePath.LastIndexOf('\\');
            value = Registry.GetValue(valuePath.Substring(0, separator), valuePath.Substring(separator + 1), null) as string;
            return value != null;
        }
    }
}
