/*
 * Adds the Decimal rule to a rule chain, defaulting to two decimals with negatives allowed; the
 * overloads cover starting a chain and following another rule.
 */
using FluentValidation;

namespace Quasar.Common.Validation;

public static class DecimalValidatorHelperMethod
{
    public static IRuleBuilderOptions<T, V> Decimal<T, V>(this IRuleBuilderInitial<T, V> builder,
        int decimals = 2, bool allowNegative = true)
    {
        return builder.SetValidator(new DecimalValidator<T, V>(decimals, allowNegative));
    }

    public static IRuleBuilderOptions<T, V> Decimal<T, V>(this IRuleBuilderOptions<T, V> builder,
        int decimals = 2, bool allowNegative = true)
    {
        return builder.SetValidator(new DecimalValidator<T, V>(decimals, allowNegative));
    }
}
