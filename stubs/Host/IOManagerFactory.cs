// Stand-in for the host program's own IO manager factory, which the host hands to the library.
namespace Box.Utilities.IO
{
    using System.IO;

    /// <summary>
    /// Describes files of the local file system
    /// </summary>
    public class IOManagerFactory : IIOManagerFactory
    {
        /// <summary>
        /// Describes a local file
        /// </summary>
        /// <param name="path">The file's path</param>
        /// <returns>The file's information</returns>
        public FileInfo CreateFileInfo(string path)
        {
            return new FileInfo(path);
        }
    }
}
