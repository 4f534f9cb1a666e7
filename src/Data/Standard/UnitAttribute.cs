using System;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Marks a property with the kind of quantity it holds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UnitAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitAttribute"/> class.
        /// </summary>
        public UnitAttribute(UnitType unitType)
        {
            UnitType = unitType;
        }

        /// <summary>
        /// The kind of quantity of the property.
        /// </summary>
        public UnitType UnitType { get; private set; }
    }
}
