/*
 * Adds the async Remote rule to a FluentValidation rule chain; the two overloads let it either
 * start a chain or follow another rule.
 */
using FluentValidation;
using System.Linq.Expressions;

namespace Quasar.Common.Validation;

public static class AsyncRemoteValidatorHelperMethod
{
    /// <summary>
    /// Url defaults to null, and RemoteClientValidator writes no attributes for a blank Url; the
    /// check receives the whole object, not the property value.
    /// </summary>
    public static IRuleBuilderOptions<T, V> Remote<T, V>(this IRuleBuilderInitial<T, V> builder,
        string url = null, string method = "POST", Expression<Func<T, object>> additionalFields = null, Func<T, CancellationToken, Task<bool>> check = null)
    {
        return builder.SetAsyncValidator(new AsyncRemoteValidator<T, V>(url, method, additionalFields, check));
    }

    public static IRuleBuilderOptions<T, V> Remote<T, V>(this IRuleBuilderOptions<T, V> builder,
        string url = null, string method = "POST", Expression<Func<T, object>> additionalFields = null, Func<T, CancellationToken, Task<bool>> check = null)
    {
        return builder.SetAsyncValidator(new AsyncRemoteValidator<T, V>(url, method, additionalFields, check));
    }
}
