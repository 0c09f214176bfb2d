namespace Box.FileSharing.Providers.V2.Model
{
    using System;

    /// <summary>
    /// Class FolderItem.
    /// </summary>
    internal class FolderItem
    {
        /// <summary>
        /// Gets or sets the created_at.
        /// </summary>
        /// <value>The created_at.</value>
        public DateTimeOffset created_at { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has collaborations.
        /// </summary>
        /// <value><c>true</c> if this instance has collaborations; otherwise, <c>false</c>.</value>
        public bool has_collaborations { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string name { get; set; }

        /// <summary>
        /// Gets or sets the shared link.
        /// </summary>
        /// <value>The shared link.</value>
        public SharedLink shared_link { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public FolderItemType type { get; set; }
    }
}
