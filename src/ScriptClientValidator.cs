/*
 * Emits unobtrusive script validation attributes for validators implementing IScriptValidator when
 * Method is not blank. It writes the formatted message and the names of the validation and message
 * functions. The message is the rule's template with the property's display name, or a
 * NotEmptyValidator fallback when reading the template throws NullReferenceException.
 */
using FluentValidation;
using FluentValidation.AspNetCore;
using FluentValidation.Internal;
using FluentValidation.Validators;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace Quasar.Common.Validation;

[Obsolete("Depends on the deprecated FluentValidation.AspNetCore package; it will be moved to Quasar.Common.Validation.Legacy in the next major version.", DiagnosticId = "QCLEGACY001")]
public class ScriptClientValidator : ClientValidatorBase
{
    public ScriptClientValidator(IValidationRule rule, IRuleComponent component)
        : base(rule, component) { }

    public override void AddValidation(ClientModelValidationContext context)
    {
        var validator = Validator as IScriptValidator;
        // A blank Method means the script rule is server-only, and no attributes are written.
        if (!validator.Method.IsBlank())
        {
            MergeAttribute(context.Attributes, "data-val", "true");

            MergeAttribute(context.Attributes, "data-val-script", GetErrorMessage(context));

            MergeAttribute(context.Attributes, "data-val-script-method", validator.Method);

            MergeAttribute(context.Attributes, "data-val-script-message-method", validator.MessageMethod);
        }
    }

    private string GetErrorMessage(ClientModelValidationContext context)
    {
        var validatorConfiguration = context.ActionContext.HttpContext.RequestServices
            .GetRequiredService<ValidatorConfiguration>();

        // Only the property name placeholder is supplied, so templates can use {PropertyName} but
        // no other custom argument.
        var formatter = validatorConfiguration.MessageFormatterFactory()
            .AppendPropertyName(Rule.GetDisplayName(null));

        string message;
        try { message = Component.GetUnformattedErrorMessage(); }
        catch (NullReferenceException)
        {
            message = validatorConfiguration.LanguageManager.GetString(nameof(NotEmptyValidator<string, string>), null);
        }

        message = formatter.BuildMessage(message);
        return message;
    }
}
