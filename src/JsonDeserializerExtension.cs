namespace Box.FileSharing.Providers.V2
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using RestSharp;
    using RestSharp.Deserializers;
    using RestSharp.Serialization.Json;

    /// <summary>
    /// Extends the <see cref="JsonDeserializer"/>
    /// </summary>
    internal static class JsonDeserializerExtension
    {
        /// <summary>
        /// Deserializes the raw content in the form of a <see cref="string"/>
        /// </summary>
        /// <typeparam name="T">The type of the result</typeparam>
        /// <param name="deserializer">The <see cref="JsonDeserializer"/> to extend </param>
        /// <param name="content">The content to deserialize</param>
        /// <returns>The object</returns>
        internal static T Deserialize<T>(this JsonDeserializer deserializer, string content)
        {
            // RestSharp's deserializer reads the response Content, so the raw string is wrapped in
            // a minimal response object.
            return deserializer.Deserialize<T>(new ContentOnlyResponse(content));
        }

        /// <summary>
        /// Carries only Content. Every other member keeps its default value, including a StatusCode
        /// of 0. Cookies and Headers have no setter and are always null, so a deserializer that
        /// reads them would throw.
        /// </summary>
        private class ContentOnlyResponse : IRestResponse
        {
            public ContentOnlyResponse(string content)
            {
                // Content is the only value set; the wrapper stands in for a real response solely
                // so the string can be deserialized.
                this.Content = content;
            }

            #region Implementation of IRestResponse

            /// <summary>
            /// The body of the response. If the type of response is text, this is populated as a string. If the type of response 
            /// is binary, the the content is passed a string as if the bytes were read into a string using the UTF8 encoding. To 
            /// get at the binary response body, use RawBytes instead.
            /// </summary>
            public string Content
            {
                get; set;
            }

            public string ContentEncoding
            {
                get; set;
            }

            public long ContentLength
            {
                get; set;
            }

            public string ContentType
            {
                get; set;
            }

            public IList<RestResponseCookie> Cookies
            {
                get;
            }

            /// <summary>
            /// Exceptions thrown during the request, if any.
            /// </summary>
            public Exception ErrorException
            {
                get; set;
            }

            /// <summary>
            /// Transport or other non-HTTP error generated while attempting request.
            /// </summary>
            public string ErrorMessage
            {
                get; set;
            }

            public IList<Parameter> Headers
            {
                get;
            }

            /// <summary>
            /// Binary payload of response, when response type is not text. If the type of is text, RawBytes will be null instead. 
            /// To get the response body when it is not type text, use RawBytes. To get the response body when it is type text, 
            /// use Content or Content.
            /// </summary>
            public byte[] RawBytes
            {
                get; set;
            }

            public IRestRequest Request
            {
                get; set;
            }

            public ResponseStatus ResponseStatus
            {
                get; set;
            }

            public Uri ResponseUri
            {
                get; set;
            }

            public string Server
            {
                get; set;
            }

            public HttpStatusCode StatusCode
            {
                get; set;
            }

            public bool IsSuccessful
            {
                get; set;
            }

            public Version ProtocolVersion
            {
                get; set;
            }

            public string StatusDescription
            {
                get; set;
            }

            #endregion
        }
    }
}
