using System;
using System.Globalization;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Deserializers;
using RestSharp.Serializers;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// Default JSON deserializer for request responses
	/// Uses Newtonsoft JSON.NET
	/// </summary>
	public class BoxJsonDeserializer : IDeserializer, ISerializer
	{
		private readonly JsonSerializerSettings _settings;

		public string RootElement { get; set; }

		public string Namespace { get; set; }
		/// <summary>
		/// Date format to use when serializing Json dates
		/// </summary>
		public string DateFormat { get; set; }

		/// <summary>
		/// Content type for serialized content
		/// </summary>
		public string ContentType { get; set; }

		/// <summary>
		/// Culture used for serialization
		/// </summary>
		public CultureInfo Culture { get; set; }

		/// <summary>
		/// Default serializer
		/// </summary>
		public BoxJsonDeserializer(NullValueHandling ignoreNull = NullValueHandling.Ignore) {
			Culture = CultureInfo.InvariantCulture;
			ContentType = "application/json";

			// These settings apply only to Serialize. The default NullValueHandling.Ignore leaves
			// null properties out of outgoing JSON. The date format writes the offset with a
			// colon, such as "+02:00".
			_settings = new JsonSerializerSettings
			{
				NullValueHandling = ignoreNull,
				DateFormatString = "yyyy-MM-ddTHH:mm:sszzz"                
			};
		}

		/// <summary>
		/// Deserialize the web response to the supplied object type using the correct BoxResource type
		/// </summary>
		/// <typeparam name="T">Target object type</typeparam>
		/// <param name="response">Web response to deserialize</param>
		public T Deserialize<T>(IRestResponse response)
		{
			// Deserialization ignores _settings and Culture. It relies only on BoxItemConverter,
			// so any BoxResource-typed member becomes BoxFile, BoxFolder or BoxWebLink according
			// to its "type" field.
			return JsonConvert.DeserializeObject<T>(response.Content, new BoxItemConverter());
		}

		/// <summary>
		/// Deserialize the string content to the supplied object type using the correct BoxResource type
		/// </summary>
		/// <typeparam name="T">Target object type</typeparam>
		/// <param name="value">String to deserialize</param>
		public T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, new BoxItemConverter());
		}

		/// <summary>
		/// Serialize the supplied entity into a JSON object using Newtonsoft.JSON.NET
		/// </summary>
		/// <typeparam name="T">Type of object to serialize</typeparam>
		/// <param name="entity">Entity to serialize</param>
		public string Serialize<T>(T entity)
		{
			return JsonConvert.SerializeObject(entity, _settings);
		}

		/// <summary>
		/// ISerializer implementation
		/// </summary>
		public string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, _settings);
		}
	}
}
