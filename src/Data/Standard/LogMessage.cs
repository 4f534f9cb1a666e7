using Quarovan.WTIStability.Data.Standard.Logging;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// A message that a calculation step reports, with its kind.
    /// </summary>
    public class LogMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessage"/> class.
        /// </summary>
        public LogMessage(LogMessageType messageType, string message)
        {
            MessageType = messageType;
            Message = message;
        }

        /// <summary>
        /// The kind of message.
        /// </summary>
        public LogMessageType MessageType { get; private set; }

        /// <summary>
        /// The text of the message.
        /// </summary>
        public string Message { get; private set; }
    }
}
