using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// Converter that picks the concrete type to create from the JSON object
	/// before populating it.
	/// </summary>
	/// <typeparam name="T">Base type handled by the converter.</typeparam>
	internal abstract class JsonCreationConverter<T> : JsonConverter
	{
		protected abstract T Create(Type objectType, JObject jObject);

		public override bool CanConvert(Type objectType)
		{
			return typeof(T).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			var jObject = JObject.Load(reader);
			// The concrete instance must exist before Populate runs. Populate fills an existing
			// object, so subclass-only properties are kept.
			var target = Create(objectType, jObject);
			serializer.Populate(jObject.CreateReader(), target);
			return target;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Reading only. Serialization goes through JsonConvert without this converter.
			throw new NotSupportedException();
		}
	}
}
