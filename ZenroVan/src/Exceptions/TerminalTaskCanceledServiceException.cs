/*
 * Exception type for a card terminal request that was canceled. TerminalService throws it around
 * the TaskCanceledException from forwarding, so callers can tell a canceled request apart from a
 * failed connection.
 */
using System.Runtime.Serialization;

namespace ZenroVan.Exceptions
{
    public class TerminalTaskCanceledServiceException : Exception
    {
        public TerminalTaskCanceledServiceException()
        {
        }

        public TerminalTaskCanceledServiceException(string message)
            : base(message)
        {
        }

        public TerminalTaskCanceledServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected TerminalTaskCanceledServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
