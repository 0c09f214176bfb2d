namespace Box.FileSharing.Providers.V2
{
    using System;

    /// <summary>
    /// Thrown when the client cannot carry out a call of the content API
    /// </summary>
    public class BoxClientServiceException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoxClientServiceException" /> class
        /// </summary>
        /// <param name="message">The error message</param>
        public BoxClientServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoxClientServiceException" /> class
        /// </summary>
        /// <param name="message">The error message</param>
        /// <param name="innerException">The exception that caused it</param>
        public BoxClientServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
