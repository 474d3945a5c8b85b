/*
 * Exception type for rejected input. CashDrawerService, PrintingService and TerminalService throw
 * it for null payloads, unknown ports or modes, missing files, empty or unconvertible control
 * codes, and bad terminal addresses or messages.
 */
using System.Runtime.Serialization;

namespace ZenroVan.Exceptions
{
    public class InvalidArgumentServiceException : Exception
    {
        public InvalidArgumentServiceException()
        {
        }

        public InvalidArgumentServiceException(string message)
            : base(message)
        {
        }

        public InvalidArgumentServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidArgumentServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
