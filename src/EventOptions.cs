namespace Box.FileSharing.Providers.V2
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// The answer to OPTIONS events: the realtime servers that announce new events
    /// </summary>
    public class EventOptions
    {
        /// <summary>
        /// Gets or sets the realtime servers
        /// </summary>
        [JsonProperty("entries")]
        public List<RealtimeServer> Entries { get; set; }

        /// <summary>
        /// A realtime server
        /// </summary>
        public class RealtimeServer
        {
            /// <summary>
            /// Gets or sets the URL to wait on for events
            /// </summary>
            [JsonProperty("url")]
            public string Url { get; set; }

            /// <summary>
            /// Gets or sets the time to live of the URL, in seconds
            /// </summary>
            [JsonProperty("ttl")]
            public int Ttl { get; set; }

            /// <summary>
            /// Gets or sets the number of retries before new options are asked for
            /// </summary>
            [JsonProperty("max_retries")]
            public int MaxRetries { get; set; }

            /// <summary>
            /// Gets or sets the time to wait on the URL, in seconds
            /// </summary>
            [JsonProperty("retry_timeout")]
            public int RetryTimeout { get; set; }
        }
    }
}
