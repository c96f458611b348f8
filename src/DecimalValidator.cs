/*
 * Server-side check that a string parses as a decimal under the current UI culture, optionally
 * rejecting any sign. Decimals and AllowNegative are also read by DecimalClientValidator through
 * IDecimalValidator.
 */
using FluentValidation;
using FluentValidation.Validators;
using System.Globalization;

namespace Quasar.Common.Validation;

public class DecimalValidator<T, TProp> : PropertyValidator<T, TProp>, IDecimalValidator
{
    public int Decimals { get; set; }

    public bool AllowNegative { get; set; }

    public DecimalValidator(int decimals, bool allowNegative)
    {
        Decimals = decimals;
        AllowNegative = allowNegative;
    }

    public override string Name => "DecimalValidator";

    public override bool IsValid(ValidationContext<T> context, TProp value)
    {
        // Null values and properties typed as decimal pass at once; any other value that is not a
        // string reaches TryParse as null and fails.
        if (value.IsNull() || typeof(TProp).Equals(typeof(decimal)))
        {
            return true;
        }

        var numberStyle = NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign;
        var numberFormat = CultureInfo.CurrentUICulture.NumberFormat.Clone() as NumberFormatInfo
                           ?? CultureInfo.InvariantCulture.NumberFormat.Clone() as NumberFormatInfo;
        numberFormat!.NumberDecimalDigits = Decimals;

        if (!AllowNegative)
        {
            // Remove all signs from the NumberStyle
            numberStyle &= ~(NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
                             NumberStyles.AllowParentheses);
        }
        else
        {
            numberFormat.NegativeSign = "-";
        }
        numberFormat.PositiveSign = "";

        // Example with a "." separator: "1.5" passes and "1,000.5" fails because thousands
        // separators are not allowed. Once negatives are off, "-1.5" also fails because the sign
        // flags were cleared.
        return decimal.TryParse(value as string, numberStyle, numberFormat, out _);
    }
}
