using System;

namespace WelriNo.Core.HttpHandlers
{
	/// <summary>
	/// Provides access to exceptions involved in the <see cref="ResourceHandler"/> class.
	/// </summary>
	[Serializable()]
	public class ResourceException : ApplicationException
	{
		/// <summary>
		/// Initailizes a new instance of the ResourceException with no specified information.
		/// </summary>
		public ResourceException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ResourceException class with a specified error message.
		/// </summary>
		/// <param name="message">An error message.</param>
		public ResourceException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ResourceException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">An error message.</param>
		/// <param name="inner">The exception that is the cause of the ResourceException. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
		public ResourceException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ResourceException class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected ResourceException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
