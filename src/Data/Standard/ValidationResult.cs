using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// A validation message. InvalidProperties and ID are parallel lists: the reason for
    /// InvalidProperties[i] is ID[i].
    /// </summary>
    public class ValidationResult : IValidationResult
    {
        private readonly List<string> invalidProperties = new List<string>();
        private readonly List<string> id = new List<string>();

        /// <summary>
        /// Initializes an empty result.
        /// </summary>
        public ValidationResult()
        {
        }

        /// <summary>
        /// Initializes a result with a type and a text.
        /// </summary>
        public ValidationResult(ValidationResultType messageType, string text)
        {
            MessageType = messageType;
            Text = text;
        }

        /// <summary>
        /// Initializes a result about a subject.
        /// </summary>
        public ValidationResult(ValidationResultType messageType, string text, object subject)
            : this(messageType, text)
        {
            Subject = subject;
        }

        /// <summary>
        /// Initializes a result about one property of a subject.
        /// </summary>
        public ValidationResult(ValidationResultType messageType, string text, string property, object subject)
            : this(messageType, text, subject, property, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a result about one property of a subject, with the reason it is invalid.
        /// </summary>
        public ValidationResult(ValidationResultType messageType, string text, object subject, string property, string id)
            : this(messageType, text, subject)
        {
            AddPropertyAndId(property, id);
        }

        /// <summary>
        /// The readable message.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The severity of the message.
        /// </summary>
        public ValidationResultType MessageType { get; set; }

        /// <summary>
        /// The object the message is about.
        /// </summary>
        public object Subject { get; set; }

        /// <summary>
        /// The names of the invalid properties.
        /// </summary>
        public List<string> InvalidProperties
        {
            get { return invalidProperties; }
        }

        /// <summary>
        /// The reason for each invalid property.
        /// </summary>
        public List<string> ID
        {
            get { return id; }
        }

        /// <summary>
        /// Adds an invalid property with its reason and returns this result.
        /// </summary>
        public ValidationResult AddPropertyAndId(string property, string propertyId)
        {
            invalidProperties.Add(property);
            id.Add(propertyId);
            return this;
        }

        /// <summary>
        /// Empties the text, the subject and both property lists.
        /// </summary>
        public void ClearValidationResult()
        {
            Text = null;
            Subject = null;
            invalidProperties.Clear();
            id.Clear();
        }
    }
}
