namespace Box.FileSharing.Providers.V2.Model
{
    /// <summary>
    /// Class Error.
    /// </summary>
    internal class Error
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string code { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public int status { get; set; }
    }
}
