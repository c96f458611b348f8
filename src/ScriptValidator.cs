/*
 * Synchronous script rule: it stores the client function names for ScriptClientValidator. On the
 * server it passes when no check is set, or when the check on the whole object returns true.
 */
using FluentValidation;
using FluentValidation.Validators;

namespace Quasar.Common.Validation;

public class ScriptValidator<T, TProp> : PropertyValidator<T, TProp>, IScriptValidator
{
    public string Method { get; set; }

    public string MessageMethod { get; set; }

    private Func<T, bool> _check;

    public ScriptValidator(string method, string messageMethod, Func<T, bool> check)
    {
        Method = method;
        MessageMethod = messageMethod;
        _check = check;
    }

    public override string Name => "ScriptValidator";

    public override bool IsValid(ValidationContext<T> context, TProp value)
    {
        return _check == null || _check.Invoke(context.InstanceToValidate);
    }
}
