using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// One validation message with its type, the object it concerns and the invalid properties.
    /// </summary>
    public interface IValidationResult
    {
        /// <summary>
        /// The readable message.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// The severity of the message.
        /// </summary>
        ValidationResultType MessageType { get; }

        /// <summary>
        /// The object the message is about.
        /// </summary>
        object Subject { get; }

        /// <summary>
        /// The names of the invalid properties; parallel to <see cref="ID"/>.
        /// </summary>
        List<string> InvalidProperties { get; }

        /// <summary>
        /// The reason for each invalid property; parallel to <see cref="InvalidProperties"/>.
        /// </summary>
        List<string> ID { get; }

        /// <summary>
        /// Empties the result.
        /// </summary>
        void ClearValidationResult();
    }
}
