using System;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Names the element under which older files stored a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class XmlOldNameAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlOldNameAttribute"/> class.
        /// </summary>
        public XmlOldNameAttribute(string oldName)
        {
            OldName = oldName;
        }

        /// <summary>
        /// The former name.
        /// </summary>
        public string OldName { get; private set; }
    }
}
