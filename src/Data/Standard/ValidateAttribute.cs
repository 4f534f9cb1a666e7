using System;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Marks a method whose validation results <see cref="Validator"/> gathers, or a property
    /// whose value it validates in turn.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class ValidateAttribute : Attribute
    {
    }
}
