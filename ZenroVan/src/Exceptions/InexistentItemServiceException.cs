/*
 * Exception type for a requested item that does not exist. PrintingService throws it when a job
 * names a printing target that is missing from the device list.
 */
using System.Runtime.Serialization;

namespace ZenroVan.Exceptions
{
    public class InexistentItemServiceException : Exception
    {
        public InexistentItemServiceException()
        {
        }

        public InexistentItemServiceException(string message)
            : base(message)
        {
        }

        public InexistentItemServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InexistentItemServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
