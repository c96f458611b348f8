/*
 * Adds the synchronous Remote rule to a rule chain, with POST as the default method. A null Url
 * means RemoteClientValidator writes no remote attributes, so only the server check applies.
 */
using FluentValidation;
using System.Linq.Expressions;

namespace Quasar.Common.Validation;

public static class RemoteValidatorHelperMethod
{
    public static IRuleBuilderOptions<T, V> Remote<T, V>(this IRuleBuilderInitial<T, V> builder,
        string url = null, string method = "POST", Expression<Func<T, object>> additionalFields = null, Func<T, bool> check = null)
    {
        return builder.SetValidator(new RemoteValidator<T, V>(url, method, additionalFields, check));
    }

    public static IRuleBuilderOptions<T, V> Remote<T, V>(this IRuleBuilderOptions<T, V> builder,
        string url = null, string method = "POST", Expression<Func<T, object>> additionalFields = null, Func<T, bool> check = null)
    {
        return builder.SetValidator(new RemoteValidator<T, V>(url, method, additionalFields, check));
    }
}
