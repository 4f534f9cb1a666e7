using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Validates an object through its members marked with <see cref="ValidateAttribute"/>.
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// Runs every public parameterless [Validate] method of the object that returns validation
        /// results, and validates the value of every public [Validate] property the same way (each
        /// item of a list). A null object gives no results.
        /// </summary>
        public static IValidationResult[] Validate(object target)
        {
            var results = new List<IValidationResult>();
            if (target == null)
            {
                return results.ToArray();
            }

            if (target is IEnumerable items && !(target is string))
            {
                foreach (var item in items)
                {
                    results.AddRange(Validate(item));
                }
                return results.ToArray();
            }

            foreach (var method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                         .Where(m => m.IsDefined(typeof(ValidateAttribute), true) && m.GetParameters().Length == 0))
            {
                if (method.Invoke(target, null) is IEnumerable<IValidationResult> methodResults)
                {
                    results.AddRange(methodResults);
                }
            }

            foreach (var property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(p => p.IsDefined(typeof(ValidateAttribute), true) && p.GetIndexParameters().Length == 0))
            {
                results.AddRange(Validate(property.GetValue(target, null)));
            }

            return results.ToArray();
        }
    }
}
