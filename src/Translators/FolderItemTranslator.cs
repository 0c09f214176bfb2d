/*
 * Converts one deserialized folder entry into the matching BoxResource subtype, copying the fields
 * all three kinds share.
 */
namespace Box.FileSharing.Providers.V2.Translators
{
    using Model;

    /// <summary>
    /// Class FolderItemTranslator.
    /// </summary>
    internal static class FolderItemTranslator
    {
        /// <summary>
        /// Translates the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>BoxResource.</returns>
        internal static BoxResource Translate(FolderItem value)
        {
            // Any type value other than the three checked below leaves this null, and null is
            // returned.
            BoxResource res = null;

            // This check makes sure one branch below assigns res, so the property copies never run
            // on null.
            if (value.type == FolderItemType.file || value.type == FolderItemType.folder || value.type == FolderItemType.web_link)
            {
                if (value.type == FolderItemType.file)
                {
                    res = new BoxFile();
                }
                else if (value.type == FolderItemType.folder)
                {
                    // Only folders get the collaboration flag, taken from has_collaborations.
                    res = new BoxFolder()
                    {
                        HasCollaborators = value.has_collaborations
                    };
                }
                else if (value.type == FolderItemType.web_link)
                {
                    res = new BoxWebLink();
                }

                // DateTime drops the offset and keeps the clock time; for example, 10:00 +02:00
                // becomes 10:00 with no offset.
                res.CreatedAt = value.created_at.DateTime;
                res.Description = value.description;
                res.Id = value.id;
                res.Name = value.name;
            }

            return res;
        }
    }
}
