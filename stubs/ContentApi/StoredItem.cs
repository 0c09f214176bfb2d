// Part of the stand-in for the remote content API: a stored file or folder.
namespace ContentApi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// A file or a folder that the stand-in holds
    /// </summary>
    public class StoredItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StoredItem" /> class
        /// </summary>
        /// <param name="type">"file" or "folder"</param>
        /// <param name="id">The id</param>
        /// <param name="name">The name</param>
        /// <param name="parentId">The parent folder's id, null for the root</param>
        public StoredItem(string type, string id, string name, string parentId)
        {
            Type = type;
            Id = id;
            Name = name;
            ParentId = parentId;
            CreatedAt = DateTimeOffset.UtcNow;
            Versions = new List<StoredVersion>();
        }

        /// <summary>
        /// Gets the type, "file" or "folder"
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Gets the id
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the parent folder's id
        /// </summary>
        public string ParentId { get; private set; }

        /// <summary>
        /// Gets the creation time
        /// </summary>
        public DateTimeOffset CreatedAt { get; private set; }

        /// <summary>
        /// Gets the versions of a file, the current one last
        /// </summary>
        public List<StoredVersion> Versions { get; private set; }

        /// <summary>
        /// Gets or sets the lock's id, null when the file is not locked
        /// </summary>
        public string LockId { get; set; }

        /// <summary>
        /// Gets or sets the shared link's URL, null when the item is not shared
        /// </summary>
        public string SharedLinkUrl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item is in the trash
        /// </summary>
        public bool Trashed { get; set; }

        /// <summary>
        /// Gets the item as the API answers it
        /// </summary>
        /// <returns>The item's JSON</returns>
        public JObject ToJson()
        {
            var json = new JObject
            {
                { "type", Type },
                { "id", Id },
                { "name", Name },
                { "created_at", CreatedAt.ToString("yyyy-MM-ddTHH:mm:sszzz") },
                { "shared_link", SharedLinkUrl == null ? null : new JObject { { "url", SharedLinkUrl } } },
                { "parent", ParentId == null ? null : new JObject { { "type", "folder" }, { "id", ParentId } } }
            };
            if (Type == "folder")
            {
                json["has_collaborations"] = false;
                return json;
            }

            var current = Versions.Last();
            json["size"] = current.Bytes.Length;
            json["sha1"] = current.Sha1;
            json["file_version"] = new JObject { { "type", "file_version" }, { "id", current.Id }, { "sha1", current.Sha1 } };
            json["lock"] = LockId == null ? null : new JObject { { "type", "lock" }, { "id", LockId }, { "is_download_prevented", false } };
            return json;
        }
    }
}
