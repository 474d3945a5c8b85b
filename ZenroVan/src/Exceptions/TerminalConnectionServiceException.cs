/*
 * Exception type for a failed connection to a card terminal. TerminalService throws it around the
 * HttpRequestException raised while forwarding a message, and puts the target address in the
 * message.
 */
using System.Runtime.Serialization;

namespace ZenroVan.Exceptions
{
    public class TerminalConnectionServiceException : Exception
    {
        public TerminalConnectionServiceException()
        {
        }

        public TerminalConnectionServiceException(string message)
            : base(message)
        {
        }

        public TerminalConnectionServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected TerminalConnectionServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
