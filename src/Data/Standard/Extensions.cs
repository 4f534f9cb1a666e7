using System;
using System.Linq.Expressions;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Small helpers on values and members.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// True when the two values differ by less than Constants.CAlmostZero.
        /// </summary>
        public static bool AlmostEquals(this double value, double other)
        {
            return Math.Abs(value - other) < Constants.CAlmostZero;
        }

        /// <summary>
        /// The name of the last member in the expression: m => m.A.B gives "B".
        /// </summary>
        public static string GetMemberName<T, TResult>(this T source, Expression<Func<T, TResult>> member)
        {
            return ((MemberExpression)member.Body).Member.Name;
        }
    }
}
