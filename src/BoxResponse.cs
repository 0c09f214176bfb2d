namespace Box.FileSharing.Providers.V2
{
    /// <summary>
    /// The answer to a call of the content API
    /// </summary>
    /// <typeparam name="T">The type of the answered object</typeparam>
    public class BoxResponse<T> : Response, IBoxResponse<T>
    {
        /// <summary>
        /// Gets or sets the answered object
        /// </summary>
        public T ResponseObject { get; set; }
    }
}
