using System.Linq.Expressions;

namespace Quasar.Common.Validation;

/// <summary>
/// Small helpers shared by the validators, their helper methods and the client adapters.
/// </summary>
internal static class ValidationExtensions
{
    public static bool IsNull<T>(this T value) => value == null;

    public static bool IsBlank(this string value) => string.IsNullOrWhiteSpace(value);

    /// <summary>
    /// The name of the member that the expression names, past the boxing of a value-typed member.
    /// </summary>
    public static string GetPropertyName<T>(this Expression<Func<T, object>> expression) => GetMemberName(expression.Body);

    /// <summary>
    /// Comma-separated names of the members that the expression names: one member, or the members of
    /// an anonymous type. A null expression gives null.
    /// </summary>
    public static string GetPropertyNames<T>(this Expression<Func<T, object>> expression)
    {
        if (expression == null)
            return null;

        return expression.Body is NewExpression newExpression
            ? string.Join(",", newExpression.Arguments.Select(GetMemberName))
            : GetMemberName(expression.Body);
    }

    private static string GetMemberName(Expression expression)
    {
        var body = expression is UnaryExpression unary ? unary.Operand : expression;
        return ((MemberExpression)body).Member.Name;
    }
}
