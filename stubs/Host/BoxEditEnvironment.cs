// Stand-in for the host program's own environment, which the host hands to the library.
namespace Box.Edit.Abstractions
{
    /// <summary>
    /// The environment of a per-user or a per-machine install, whose settings live under the
    /// current user's or the machine's registry key
    /// </summary>
    public class BoxEditEnvironment : IBoxEditEnvironment
    {
        /// <summary>
        /// The program's key under the registry root
        /// </summary>
        private const string ProgramKey = @"Software\Box\Box Edit";

        /// <summary>
        /// True for a per-machine install
        /// </summary>
        private readonly bool isPerMachine;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoxEditEnvironment" /> class
        /// </summary>
        /// <param name="isPerMachine">True for a per-machine install</param>
        public BoxEditEnvironment(bool isPerMachine)
        {
            this.isPerMachine = isPerMachine;
        }

        /// <summary>
        /// Tells whether the program is installed for every user of the machine
        /// </summary>
        /// <returns>True for a per-machine install</returns>
        public bool IsPerMachine()
        {
            return isPerMachine;
        }

        /// <summary>
        /// Gets the registry path of a value under the install's root key
        /// </summary>
        /// <param name="valueName">The value</param>
        /// <returns>The registry path of the value</returns>
        public string GetRegistryValuePath(BoxEditRegistryValueName valueName)
        {
            var root = isPerMachine ? "HKEY_LOCAL_MACHINE" : "HKEY_CURRENT_USER";
            return string.Format(@"{0}\{1}\{2}", root, ProgramKey, valueName);
        }
    }
}
