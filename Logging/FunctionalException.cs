using System;
using System.Runtime.Serialization;

namespace WelriNo.Logging
{
    /// <summary>
    /// Base of the exceptions that report an expected outcome, such as a concurrency conflict.
    /// </summary>
    [Serializable]
    public class FunctionalException : Exception
    {
        public FunctionalException()
        {
        }

        public FunctionalException(string message)
            : base(message)
        {
        }

        public FunctionalException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected FunctionalException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
