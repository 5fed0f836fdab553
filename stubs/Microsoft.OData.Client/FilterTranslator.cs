// Stands in for the OData v4 client's expression translation: a LINQ predicate or key selector on an
// entity becomes OData URL text (eq, ne, gt, ge, lt, le, and, or, not, toupper, tolower, contains,
// startswith, endswith); a part that does not depend on the entity is computed here and sent as a literal.
using System;
using System.Globalization;
using System.Linq.Expressions;

namespace Microsoft.OData.Client
{
    static class FilterTranslator
    {
        public static string Translate(Expression e, ParameterExpression entity)
        {
            if (!DependsOn(e, entity))
                return Literal(Expression.Lambda(e).Compile().DynamicInvoke());
            switch (e.NodeType)
            {
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    return Translate(((UnaryExpression)e).Operand, entity);
                case ExpressionType.Not:
                    return "not (" + Translate(((UnaryExpression)e).Operand, entity) + ")";
                case ExpressionType.MemberAccess:
                    var member = (MemberExpression)e;
                    return member.Expression == entity ? member.Member.Name : Translate(member.Expression, entity) + "/" + member.Member.Name;
                case ExpressionType.Call:
                    return Call((MethodCallExpression)e, entity);
            }
            var binary = e as BinaryExpression;
            if (binary == null)
                throw new NotSupportedException("The expression '" + e + "' is not supported.");
            string op;
            switch (e.NodeType)
            {
                case ExpressionType.Equal: op = "eq"; break;
                case ExpressionType.NotEqual: op = "ne"; break;
                case ExpressionType.GreaterThan: op = "gt"; break;
                case ExpressionType.GreaterThanOrEqual: op = "ge"; break;
                case ExpressionType.LessThan: op = "lt"; break;
                case ExpressionType.LessThanOrEqual: op = "le"; break;
                case ExpressionType.AndAlso: return "(" + Translate(binary.Left, entity) + ") and (" + Translate(binary.Right, entity) + ")";
                case ExpressionType.OrElse: return "(" + Translate(binary.Left, entity) + ") or (" + Translate(binary.Right, entity) + ")";
                default: throw new NotSupportedException("The operator '" + e.NodeType + "' is not supported.");
            }
            return Translate(binary.Left, entity) + " " + op + " " + Translate(binary.Right, entity);
        }

        static string Call(MethodCallExpression call, ParameterExpression entity)
        {
            var target = call.Object == null ? null : Translate(call.Object, entity);
            switch (call.Method.Name)
            {
                case "ToUpper": return "toupper(" + target + ")";
                case "ToLower": return "tolower(" + target + ")";
                case "Contains": return "contains(" + target + "," + Translate(call.Arguments[0], entity) + ")";
                case "StartsWith": return "startswith(" + target + "," + Translate(call.Arguments[0], entity) + ")";
                case "EndsWith": return "endswith(" + target + "," + Translate(call.Arguments[0], entity) + ")";
                case "Equals":
                    if (call.Object != null && call.Arguments.Count == 1)
                        return target + " eq " + Translate(call.Arguments[0], entity);
                    break;
            }
            throw new NotSupportedException("The method '" + call.Method.Name + "' is not supported.");
        }

        static string Literal(object value)
        {
            if (value == null)
                return "null";
            if (value is string || value is Guid || value is Enum || value is char)
                return "'" + value.ToString().Replace("'", "''") + "'";
            if (value is bool)
                return (bool)value ? "true" : "false";
            if (value is DateTime)
                return ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", CultureInfo.InvariantCulture);
            if (value is DateTimeOffset)
                return ((DateTimeOffset)value).UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        static bool DependsOn(Expression e, ParameterExpression entity)
        {
            var finder = new ParameterFinder(entity);
            finder.Visit(e);
            return finder.Found;
        }

        class ParameterFinder : ExpressionVisitor
        {
            readonly ParameterExpression entity;

            public ParameterFinder(ParameterExpression entity)
            {
                this.entity = entity;
            }

            public bool Found { get; private set; }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (node == entity)
                    Found = true;
                return node;
            }
        }
    }
}
