/*
 * Adds the async Script rule to a FluentValidation chain, either as the first rule or after
 * another; method is required, while messageMethod and check are optional.
 */
using FluentValidation;

namespace Quasar.Common.Validation;

public static class AsyncScriptValidatorHelperMethod
{
    public static IRuleBuilderOptions<T, V> Script<T, V>(this IRuleBuilderInitial<T, V> builder,
        string method, string messageMethod = null, Func<T, CancellationToken, Task<bool>> check = null)
    {
        return builder.SetAsyncValidator(new AsyncScriptValidator<T, V>(method, messageMethod, check));
    }

    public static IRuleBuilderOptions<T, V> Script<T, V>(this IRuleBuilderOptions<T, V> builder,
        string method, string messageMethod = null, Func<T, CancellationToken, Task<bool>> check = null)
    {
        return builder.SetAsyncValidator(new AsyncScriptValidator<T, V>(method, messageMethod, check));
    }
}
