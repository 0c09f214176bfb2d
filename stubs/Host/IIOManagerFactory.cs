// Stand-in for the host program's Box.Utilities.IO library: access to local files.
namespace Box.Utilities.IO
{
    using System.IO;

    /// <summary>
    /// Creates objects that describe local files
    /// </summary>
    public interface IIOManagerFactory
    {
        /// <summary>
        /// Describes a local file
        /// </summary>
        /// <param name="path">The file's path</param>
        /// <returns>The file's information</returns>
        FileInfo CreateFileInfo(string path);
    }
}
