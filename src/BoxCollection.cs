namespace Box.FileSharing.Providers.V2
{
    using System.Collections.Generic;

    /// <summary>
    /// A collection of items, as the upload answers it
    /// </summary>
    /// <typeparam name="T">The item type</typeparam>
    public class BoxCollection<T>
    {
        /// <summary>
        /// Gets or sets the items
        /// </summary>
        public List<T> entries { get; set; }
    }
}
