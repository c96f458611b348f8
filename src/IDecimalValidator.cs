/*
 * Decimal settings read by DecimalClientValidator, which Startup maps to this interface.
 */
namespace Quasar.Common.Validation;

public interface IDecimalValidator
{
    int Decimals { get; set; }

    bool AllowNegative { get; set; }
}
