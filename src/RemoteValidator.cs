using FluentValidation;
using FluentValidation.Validators;

namespace Quasar.Common.Validation;

/// <summary>
/// Sync counterpart of AsyncRemoteValidator.
/// </summary>
public class RemoteValidator<T, TProp> : PropertyValidator<T, TProp>, IRemoteValidator
{
    public string Url { get; set; }

    public string Method { get; set; }

    public string AdditionalFields { get; set; }

    private Func<T, bool> _check;

    public override string Name => "RemoteValidator";

    public override bool IsValid(ValidationContext<T> context, TProp value)
    {
        // With no check delegate the server always accepts the value.
        return _check == null || _check.Invoke(context.InstanceToValidate);
    }
}
