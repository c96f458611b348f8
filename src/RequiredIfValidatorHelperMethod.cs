/*
 * Adds the RequiredIf rule to a chain. The selector gives the dependent property's name, and value
 * is what makes this property required, or null for any non-null value.
 */
using FluentValidation;
using System.Linq.Expressions;

namespace Quasar.Common.Validation;

public static class RequiredIfValidatorHelperMethod
{
    public static IRuleBuilderOptions<T, V> RequiredIf<T, V>(this IRuleBuilderInitial<T, V> builder,
        Expression<Func<T, object>> property, object value)
    {
        return builder.SetValidator(new RequiredIfValidator<T, V>(property.GetPropertyName(), value));
    }

    public static IRuleBuilderOptions<T, V> RequiredIf<T, V>(this IRuleBuilderOptions<T, V> builder,
        Expression<Func<T, object>> property, object value)
    {
        return builder.SetValidator(new RequiredIfValidator<T, V>(property.GetPropertyName(), value));
    }
}
