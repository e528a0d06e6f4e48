/*
 * Returns the member name from a lambda such as x => x.Name. A body that is not a direct member
 * access, such as x => (object)x.Id or a method call, throws ArgumentException.
 */
using System;
using System.Linq.Expressions;


namespace ElbeRix.Flow.Server.DataSource.Util
{
    internal static class ExpressionHelper
    {
        public static string GetPropertyName<TOwner, TProperty>(Expression<Func<TOwner, TProperty>> expression)
        {
            if (!(expression.Body is MemberExpression memberExpression))
            {
                throw new ArgumentException("'expression' should be a member expression");
            }
            return memberExpression.Member.Name;
        }
    }
}
