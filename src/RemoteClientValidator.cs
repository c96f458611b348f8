/*
 * Emits unobtrusive remote validation attributes for validators implementing IRemoteValidator, but
 * only when Url is not blank. It writes the error message, the URL, the HTTP method when one is
 * set, and the list of fields sent with the request. The validated property is always in that
 * list.
 */
using System.Linq;
using FluentValidation;
using FluentValidation.AspNetCore;
using FluentValidation.Internal;
using FluentValidation.Validators;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Microsoft.Extensions.DependencyInjection;

namespace Quasar.Common.Validation;

[Obsolete("Depends on the deprecated FluentValidation.AspNetCore package; it will be moved to Quasar.Common.Validation.Legacy in the next major version.", DiagnosticId = "QCLEGACY001")]
public class RemoteClientValidator : ClientValidatorBase
{
    public RemoteClientValidator(IValidationRule rule, IRuleComponent component)
        : base(rule, component) {}

    public override void AddValidation(ClientModelValidationContext context)
    {
        var validator = Validator as IRemoteValidator;
        if (!validator.Url.IsBlank())
        {
            MergeAttribute(context.Attributes, "data-val", "true");

            MergeAttribute(context.Attributes, "data-val-remote", GetErrorMessage(context));

            MergeAttribute(context.Attributes, "data-val-remote-url", validator.Url);

            if (!validator.Method.IsBlank())
            {
                MergeAttribute(context.Attributes, "data-val-remote-type", validator.Method);
            }

            // A null AdditionalFields gives an empty list, and empty entries from doubled commas
            // are dropped.
            var additionalFields = (validator.AdditionalFields?.Split(',', StringSplitOptions.RemoveEmptyEntries))?.ToList() ?? [];

            // The property is put first unless it is already listed under any casing. Example: for
            // member Email, fields "Name" give "*.Email,*.Name", while "Name,email" gives
            // "*.Name,*.email".
            if (!additionalFields.Any(x => x.Equals(Rule.Member.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                additionalFields.Insert(0, Rule.Member.Name);
            }

            // The "*." prefix tells the unobtrusive remote adapter to use the same name prefix as
            // this field.
            MergeAttribute(context.Attributes, "data-val-remote-additionalfields",
                string.Join(",", additionalFields.Select(x => "*." + x)));
        }
    }

    private string GetErrorMessage(ClientModelValidationContext context)
    {
        var validatorConfiguration = context.ActionContext.HttpContext.RequestServices
            .GetRequiredService<ValidatorConfiguration>();

        var formatter = validatorConfiguration.MessageFormatterFactory()
            .AppendPropertyName(Rule.GetDisplayName(null));

        string message;
        // Falls back to the NotEmptyValidator text from the language manager when the template
        // lookup throws NullReferenceException.
        try { message = Component.GetUnformattedErrorMessage(); }
        catch (NullReferenceException)
        {
            message = validatorConfiguration.LanguageManager.GetString(nameof(NotEmptyValidator<string, string>), null);
        }

        message = formatter.BuildMessage(message);
        return message;
    }
}
