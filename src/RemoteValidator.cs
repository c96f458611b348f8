/*
 * Synchronous counterpart of AsyncRemoteValidator: it holds Url, Method and AdditionalFields for
 * RemoteClientValidator. On the server it passes when no check is set, or when the check on the
 * whole object returns true.
 */
using FluentValidation;
using FluentValidation.Validators;
using System.Linq.Expressions;

namespace Quasar.Common.Validation;

public class RemoteValidator<T, TProp> : PropertyValidator<T, TProp>, IRemoteValidator
{
    public string Url { get; set; }

    public string Method { get; set; }

    public string AdditionalFields { get; set; }

    private Func<T, bool> _check;

    public RemoteValidator(string url, string method, Expression<Func<T, object>> additionalFields, Func<T, bool> check)
    {
        Url = url;
        Method = method;
        AdditionalFields = additionalFields.GetPropertyNames();
        _check = check;
    }

    public override string Name => "RemoteValidator";

    public override bool IsValid(ValidationContext<T> context, TProp value)
    {
        return _check == null || _check.Invoke(context.InstanceToValidate);
    }
}
