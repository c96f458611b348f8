/*
 * Runs FluentValidation validators asynchronously on an MVC action's arguments before the action
 * runs. For each eligible parameter it resolves IValidator<T> for the parameter's type from the
 * service provider. It validates the bound argument with ValidateAsync and copies any failures
 * into ModelState, then calls the rest of the pipeline.
 */
using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Quasar.Common.Validation;

[Obsolete("Depends on the deprecated FluentValidation.AspNetCore package; it will be moved to Quasar.Common.Validation.Legacy in the next major version.", DiagnosticId = "QCLEGACY001")]
public sealed class AsyncAutoValidation : IAsyncActionFilter
{
    private IServiceProvider _serviceProvider;

    /// <summary>
    /// ASP.NET Core's ModelStateInvalidFilter runs at order -2000, and lower orders run first, so
    /// at -2001 this filter fills ModelState before that filter checks it.
    /// </summary>
    public const int OrderLowerThanModelStateInvalidFilter = -2001;

    public AsyncAutoValidation(IServiceProvider services)
    {
        _serviceProvider = services;
    }

    public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        foreach (var parameter in context.ActionDescriptor.Parameters)
        {
            // && binds tighter than ||, so a parameter qualifies in three cases: it has no binding
            // info and is a class (a string counts); it is bound from the body, whatever its type;
            // or it is bound from the query and is a class.
            if (parameter.BindingInfo == null && parameter.ParameterType.IsClass ||
                parameter.BindingInfo != null && (parameter.BindingInfo.BindingSource == BindingSource.Body ||
                                                  parameter.BindingInfo.BindingSource == BindingSource.Query &&
                                                  parameter.ParameterType.IsClass))
            {
                var validator = _serviceProvider.GetService(typeof(IValidator<>).MakeGenericType(parameter.ParameterType)) as IValidator;
                if (validator != null)
                {
                    // A missing or null argument is skipped, so no validator runs for it;
                    // validators for different parameters are awaited one after another.
                    context.ActionArguments.TryGetValue(parameter.Name, out var request);
                    if (request != null)
                    {
                        var result = await validator.ValidateAsync(new ValidationContext<object>(request), context.HttpContext.RequestAborted);
                        if (!result.IsValid)
                            result.AddToModelState(context.ModelState, null);
                    }
                }
            }
        }

        await next();
    }
}
