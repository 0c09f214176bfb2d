using System;
using System.Runtime.Serialization;

namespace Box.FileSharing.Providers.V2
{
	/// <summary>
	/// Thrown when token request process fails.
	/// </summary>
	public class FileSessionInvalidStateException : Exception
	{
		/// <summary>
		/// Basic constructor.
		/// </summary>
		public FileSessionInvalidStateException() : base() { }

		/// <summary>
		/// Constructor with message specification.
		/// </summary>
		/// <param name="message">The error message associated to this issue.</param>
		public FileSessionInvalidStateException(string message) : base(message) { }

		/// <summary>
		/// Consturctor with message and inner excepction specifications.
		/// </summary>
		/// <param name="message">The error message associated to this issue.</param>
		/// <param name="innerException">The exception.</param>
		public FileSessionInvalidStateException(string message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// Constructor with serialization mapping.
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Serialization context.</param>
		public FileSessionInvalidStateException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
