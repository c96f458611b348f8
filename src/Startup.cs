/*
 * Registers FluentValidation for MVC. Every AddValidation overload builds a Settings value, from a
 * delegate or a configuration section, and hands it to AddServices. AddServices picks the
 * server-side auto validation path, always registers the client adapters for the custom
 * validators, and scans the validator assemblies. Settings are read at registration time, so
 * changing IOptions<Settings> later does not change which services were added.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.Extensions.Configuration;

namespace Quasar.Common.Validation;

public static class Startup
{
    public static IServiceCollection AddValidation(this IServiceCollection services, params Type[] types)
    {
        // AutoValidation is already true by default and AsyncValidation stays false, so this uses
        // the library's synchronous auto validation.
        return AddValidation(services, o =>
        {
            o.AutoValidation = true;
        }, types);
    }
    
    public static IServiceCollection AddValidation(this IServiceCollection services, IConfiguration configuration, params Type[] types)
    {
        return AddValidation(services, configuration.GetSection("Validation"), types);
    }

    public static IServiceCollection AddValidation(this IServiceCollection services, IConfiguration configuration, string sectionName, params Type[] types)
    {
        return AddValidation(services, configuration.GetSection(sectionName), types);
    }

    public static IServiceCollection AddValidation(this IServiceCollection services, IConfigurationSection configurationSection, params Type[] types)
    {
        var settings = new Settings();
        // The section is bound both into a local Settings for the choices below and as
        // IOptions<Settings>. Example: {"AsyncValidation": true} under Validation keeps
        // AutoValidation true and selects the async filter.
        if (configurationSection != null)
        {
            configurationSection.Bind(settings);
            services.Configure<Settings>(configurationSection);
        }
        AddServices(services, types, settings);
        return services;
    }

    public static IServiceCollection AddValidation(this IServiceCollection services, Action<Settings> configureOptions, params Type[] types)
    {
        // The delegate runs twice: now on a local copy, and again when IOptions<Settings> is
        // built.
        services.Configure(configureOptions);

        var settings = new Settings();
        configureOptions(settings);

        AddServices(services, types, settings);
        return services;
    }

    private static void AddServices(IServiceCollection services, Type[] types, Settings settings)
    {
        // https://docs.fluentvalidation.net/en/latest/aspnet.html
        // https://docs.fluentvalidation.net/en/latest/aspnet.html#manually-executing-validation-and-returning-results-to-the-pipeline
        if (settings.AutoValidation && !settings.AsyncValidation)
#pragma warning disable QCLEGACY001
            services.AddFluentValidationAutoValidation();
#pragma warning restore QCLEGACY001

        // With both flags on, the synchronous auto validation is not added; instead
        // AsyncAutoValidation becomes a global MVC filter ordered to run before
        // ModelStateInvalidFilter. With AutoValidation off, neither is added.
        if (settings.AutoValidation && settings.AsyncValidation)
#pragma warning disable QCLEGACY001
            services.AddMvc(o =>
            {
                o.Filters.Add<AsyncAutoValidation>(AsyncAutoValidation.OrderLowerThanModelStateInvalidFilter);
            });
#pragma warning restore QCLEGACY001

        // https://docs.fluentvalidation.net/en/latest/aspnet.html#clientside-adapters
#pragma warning disable QCLEGACY001
        services.AddFluentValidationClientsideAdapters(o =>
        {
            // Adapters are keyed by interface, so the sync and async variants of a validator share
            // one client adapter.
            o.Add(typeof(IDecimalValidator), (_, rule, component) => new DecimalClientValidator(rule, component));
            o.Add(typeof(IRemoteValidator), (_, rule, component) => new RemoteClientValidator(rule, component));
            o.Add(typeof(IRequiredIfValidator), (_, rule, component) => new RequiredIfClientValidator(rule, component));
            o.Add(typeof(IScriptValidator), (_, rule, component) => new ScriptClientValidator(rule, component));
        });
#pragma warning restore QCLEGACY001

        if (types != null)
        {
            foreach (var type in types)
            {
                // Each type's assembly is scanned, and its validators are registered as scoped.
                services.AddValidatorsFromAssemblyContaining(type, ServiceLifetime.Scoped);
            }
        }
    }
}
