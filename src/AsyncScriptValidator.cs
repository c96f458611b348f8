/*
 * Async property validator that stores the names of client-side script functions for
 * ScriptClientValidator. On the server it passes when no check is set, or when the awaited check
 * on the whole object returns true.
 */
using FluentValidation;
using FluentValidation.Validators;

namespace Quasar.Common.Validation;

public class AsyncScriptValidator<T, TProp> : AsyncPropertyValidator<T, TProp>, IScriptValidator
{
    public string Method { get; set; }

    public string MessageMethod { get; set; }

    private Func<T, CancellationToken, Task<bool>> _check;

    public AsyncScriptValidator(string method, string messageMethod, Func<T, CancellationToken, Task<bool>> check)
    {
        Method = method;
        MessageMethod = messageMethod;
        _check = check;
    }

    public override string Name => "AsyncScriptValidator";

    public override async Task<bool> IsValidAsync(ValidationContext<T> context, TProp value, CancellationToken cancellation)
    {
        return _check == null || await _check.Invoke(context.InstanceToValidate, cancellation);
    }
}
