/*
 * Exception type with the standard constructor set, carrying only a message and an optional inner
 * exception; it does no hash comparison itself.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrabex.RtImageFile
{
    [Serializable]
    public class HashValueMismatchException : Exception
    {
        public HashValueMismatchException() { }
        public HashValueMismatchException(string message) : base(message) { }
        public HashValueMismatchException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Lets serialization formatters rebuild the exception, as its Serializable attribute
        /// requires.
        /// </summary>
        protected HashValueMismatchException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
