// Part of the stand-in for the remote content API: one stored version of a file.
namespace ContentApi
{
    /// <summary>
    /// The bytes of one version of a file
    /// </summary>
    public class StoredVersion
    {
        /// <summary>
        /// Gets or sets the version's id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the bytes
        /// </summary>
        public byte[] Bytes { get; set; }

        /// <summary>
        /// Gets or sets the SHA1 of the bytes, in hex
        /// </summary>
        public string Sha1 { get; set; }
    }
}
