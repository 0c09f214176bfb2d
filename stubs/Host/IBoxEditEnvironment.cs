// Stand-in for the host program's Box.Edit.Abstractions library: the environment the editor runs in.
namespace Box.Edit.Abstractions
{
    /// <summary>
    /// Where the host program is installed and where its settings live
    /// </summary>
    public interface IBoxEditEnvironment
    {
        /// <summary>
        /// Tells whether the program is installed for every user of the machine
        /// </summary>
        /// <returns>True for a per-machine install, false for a per-user one</returns>
        bool IsPerMachine();

        /// <summary>
        /// Gets the full registry path of a value, key and value name joined by a backslash
        /// </summary>
        /// <param name="valueName">The value</param>
        /// <returns>The registry path of the value</returns>
        string GetRegistryValuePath(BoxEditRegistryValueName valueName);
    }
}
