// Stand-in for the framework's reflection helpers: the name of the property a lambda reads.
using System;
using System.Linq.Expressions;

namespace Autodesk.Map.IM.Tools
{
    public static class ReflectionUtilities
    {
        /// <summary>The name of the property the expression reads ("c => c.Name" gives "Name").</summary>
        public static string GetPropertyName<TSource, TProperty>(Expression<Func<TSource, TProperty>> property)
        {
            var member = (property.Body as UnaryExpression)?.Operand as MemberExpression ?? property.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression reads no property: " + property, nameof(property));
            return member.Member.Name;
        }
    }
}
