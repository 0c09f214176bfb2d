/*
 * Picks the concrete resource subclass for each JSON item from its "type" property. The base
 * converter then populates that object from the same JSON.
 */
using Newtonsoft.Json;
using RestSharp;
using Newtonsoft.Json.Linq;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using System;
using RestSharp.Extensions;

namespace Box.FileSharing.Providers.V2
{
	internal class BoxItemConverter : JsonCreationConverter<BoxResource>
	{
		private const string ItemType = "type";

		private const string ItemTypeFile = "file";
		private const string ItemTypeFolder = "folder";
		private const string ItemTypeWebLink = "web_link";

		private const string ItemTypeFileTest = "0";
		private const string ItemTypeFolderTest = "1";
		private const string ItemTypeWebLinkTest = "2";

		/// <summary>
		/// The word form and the digit form map to the same class, so "folder" and "1" both give
		/// BoxFolder. A missing or unmatched type yields a plain BoxResource instead of an error.
		/// </summary>
		protected override BoxResource Create(Type objectType, JObject jObject)
		{
			if (jObject[ItemType] != null)
			{
				switch (jObject[ItemType].ToString())
				{
					case ItemTypeFile:
					case ItemTypeFileTest:
						return new BoxFile();

					case ItemTypeFolder:
					case ItemTypeFolderTest:
						return new BoxFolder();

					case ItemTypeWebLink:
					case ItemTypeWebLinkTest:
						return new BoxWebLink();
				}
			}

			return new BoxResource();
		}
	}
}
