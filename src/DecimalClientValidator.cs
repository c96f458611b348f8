/*
 * Emits unobtrusive client validation attributes for rules whose validator implements
 * IDecimalValidator. These are a currency check with its message, the allowed decimals, a negative
 * flag, and an HTML pattern built from the current UI culture's decimal separator. The message
 * comes from GetErrorMessage, which formats the rule's own template or a fallback text.
 */
using System.Globalization;
using FluentValidation;
using FluentValidation.AspNetCore;
using FluentValidation.Internal;
using FluentValidation.Validators;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace Quasar.Common.Validation;

[Obsolete("Depends on the deprecated FluentValidation.AspNetCore package; it will be moved to Quasar.Common.Validation.Legacy in the next major version.", DiagnosticId = "QCLEGACY001")]
public class DecimalClientValidator : ClientValidatorBase
{
    public DecimalClientValidator(IValidationRule rule, IRuleComponent component)
        : base(rule, component) { }

    public override void AddValidation(ClientModelValidationContext context)
    {
        if (Validator is not IDecimalValidator validator)
            return;
        
        MergeAttribute(context.Attributes, "data-val", "true");
        MergeAttribute(context.Attributes, "data-val-currency", GetErrorMessage(validator, context));
        MergeAttribute(context.Attributes, "data-val-currency-decimals", validator.Decimals.ToString());

        // Drops any data-val-number attribute already merged for this input, leaving only the
        // currency attributes to check the number.
        context.Attributes.Remove("data-val-number");

        var decimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
        // Example: with separator "," the pattern is [-0-9,]*, and when negatives are disallowed
        // it becomes [0-9,]*.
        var pattern = "[-0-9" + decimalSeparator + "]*";
        if (!validator.AllowNegative)
        {
            MergeAttribute(context.Attributes, "data-val-currency-negative", "false");
            pattern = "[0-9" + decimalSeparator + "]*";
        }
        MergeAttribute(context.Attributes, "pattern", pattern);
    }
    
    private string GetErrorMessage(IDecimalValidator validator, ClientModelValidationContext context)
    {
        // GetRequiredService throws if no ValidatorConfiguration is registered in the request's
        // services.
        var validatorConfiguration = context.ActionContext.HttpContext.RequestServices
            .GetRequiredService<ValidatorConfiguration>();

        // The decimals count is passed under the placeholder name DependentProperty, so a template
        // uses {DependentProperty} to show it.
        var formatter = validatorConfiguration.MessageFormatterFactory()
            .AppendPropertyName(Rule.GetDisplayName(null))
            .AppendArgument("DependentProperty", validator.Decimals);

        string message;
        // If reading the rule's template throws NullReferenceException, the language manager's
        // NotEmptyValidator text is used instead.
        try { message = Component.GetUnformattedErrorMessage(); }
        catch (NullReferenceException)
        {
            message = validatorConfiguration.LanguageManager.GetString(nameof(NotEmptyValidator<string, string>), null);
        }

        message = formatter.BuildMessage(message);
        return message;
    }
}
