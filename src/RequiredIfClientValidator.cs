/*
 * Emits unobtrusive requiredif attributes for validators implementing IRequiredIfValidator: the
 * formatted message, the dependent property name and, when set, the dependent value as text.
 * Validators of other types leave the attributes untouched.
 */
using FluentValidation;
using FluentValidation.AspNetCore;
using FluentValidation.Internal;
using FluentValidation.Validators;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace Quasar.Common.Validation;

[Obsolete("Depends on the deprecated FluentValidation.AspNetCore package; it will be moved to Quasar.Common.Validation.Legacy in the next major version.", DiagnosticId = "QCLEGACY001")]
public class RequiredIfClientValidator : ClientValidatorBase
{
    public RequiredIfClientValidator(IValidationRule rule, IRuleComponent component)
        : base(rule, component) { }

    public override void AddValidation(ClientModelValidationContext context)
    {
        if (Validator is not IRequiredIfValidator validator)
            return;
        
        MergeAttribute(context.Attributes, "data-val", "true");
        MergeAttribute(context.Attributes, "data-val-requiredif", GetErrorMessage(validator, context));
        MergeAttribute(context.Attributes, "data-val-requiredif-dependentproperty", validator.DependentProperty);
        // A null DependentValue writes no dependentvalue attribute, which matches the server rule
        // where null means any non-null dependent value makes the field required.
        if(validator.DependentValue != null)
            MergeAttribute(context.Attributes, "data-val-requiredif-dependentvalue", validator.DependentValue.ToString());
    }
    
    private string GetErrorMessage(IRequiredIfValidator validator, ClientModelValidationContext context)
    {
        var validatorConfiguration = context.ActionContext.HttpContext.RequestServices
            .GetRequiredService<ValidatorConfiguration>();

        // Both settings are added as placeholders, so a message template can use
        // {DependentProperty} and {DependentValue}.
        var formatter = validatorConfiguration.MessageFormatterFactory()
            .AppendPropertyName(Rule.GetDisplayName(null))
            .AppendArgument("DependentProperty", validator.DependentProperty)
            .AppendArgument("DependentValue", validator.DependentValue);

        string message;
        // Uses the NotEmptyValidator text from the language manager if reading the rule's template
        // throws NullReferenceException.
        try { message = Component.GetUnformattedErrorMessage(); }
        catch (NullReferenceException)
        {
            message = validatorConfiguration.LanguageManager.GetString(nameof(NotEmptyValidator<string, string>), null);
        }

        message = formatter.BuildMessage(message);
        return message;
    }
}
