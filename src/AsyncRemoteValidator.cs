/*
 * Async property validator that carries remote-call settings for client attributes. On the server
 * it passes when no check is given, or when the check, awaited on the whole object being
 * validated, returns true.
 */
using FluentValidation;
using FluentValidation.Validators;
using System.Linq.Expressions;

namespace Quasar.Common.Validation;

public class AsyncRemoteValidator<T, TProp> : AsyncPropertyValidator<T, TProp>, IRemoteValidator
{
    public string Url { get; set; }

    public string Method { get; set; }

    public string AdditionalFields { get; set; }

    private Func<T, CancellationToken, Task<bool>> _check;

    public AsyncRemoteValidator(string url, string method, Expression<Func<T, object>> additionalFields, Func<T, CancellationToken, Task<bool>> check)
    {
        Url = url;
        Method = method;
        // AdditionalFields holds the names as a single string, which RemoteClientValidator splits
        // on commas.
        AdditionalFields = additionalFields.GetPropertyNames();
        _check = check;
    }

    public override string Name => "AsyncRemoteValidator";

    public override async Task<bool> IsValidAsync(ValidationContext<T> context, TProp value, CancellationToken cancellation)
    {
        return _check == null || await _check.Invoke(context.InstanceToValidate, cancellation);
    }
}
