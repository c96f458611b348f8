/*
 * Adds the synchronous Script rule to a chain, as the first rule or after another; method names
 * the client function, and without a check the server side always passes.
 */
using FluentValidation;

namespace Quasar.Common.Validation;

public static class ScriptValidatorHelperMethod
{
    public static IRuleBuilderOptions<T, V> Script<T, V>(this IRuleBuilderInitial<T, V> builder,
        string method, string messageMethod = null, Func<T, bool> check = null)
    {
        return builder.SetValidator(new ScriptValidator<T, V>(method, messageMethod, check));
    }

    public static IRuleBuilderOptions<T, V> Script<T, V>(this IRuleBuilderOptions<T, V> builder,
        string method, string messageMethod = null, Func<T, bool> check = null)
    {
        return builder.SetValidator(new ScriptValidator<T, V>(method, messageMethod, check));
    }
}
