/*
 * Checks the HTML validation attributes that each custom rule produces for a form input. One test
 * fetches the example site's home page and looks for every rule's attributes in its markup. A
 * theory renders one property of Model through a hand-built service provider and compares the
 * whole key-sorted attribute set with an expected string. Render builds that provider with
 * AddValidation and the rule's validator, gives the HTTP context accessor a context using it, and
 * asks MVC's attribute provider for the property's attributes.
 */
using FluentValidation;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.DependencyInjection;

namespace Quasar.Common.Validation.Tests;

public class AdapterTests
{
    [Fact]
    public async Task Form_RendersEachRulesAttributes()
    {
        await using var factory = new WebApplicationFactory<Program>();

        var html = await factory.CreateClient().GetStringAsync("/");

        // Amount disallows negatives, so the flag is written as false and the expected pattern has
        // no minus sign, only digits and the dot.
        Assert.Contains("data-val-currency=\"Amount must be a positive amount.\" data-val-currency-decimals=\"2\" data-val-currency-negative=\"false\"", html);
        Assert.Contains("pattern=\"[0-9.]*\"", html);
        Assert.Contains("data-val-requiredif=\"Address is required when shipping.\" data-val-requiredif-dependentproperty=\"Ship\" data-val-requiredif-dependentvalue=\"True\"", html);
        // The additional fields list the rule's own property first, then City from the rule's
        // selector, each with a "*." prefix.
        Assert.Contains("data-val-remote=\"Post Code is not delivered to.\" data-val-remote-additionalfields=\"*.PostCode,*.City\" data-val-remote-type=\"POST\" data-val-remote-url=\"/api/delivery\"", html);
        Assert.Contains("data-val-script=\"Coupon has expired.\" data-val-script-message-method=\"couponMessage\" data-val-script-method=\"checkCoupon\"", html);
    }

    /// <summary>
    /// Each row holds a validator with one rule, the property to render and the exact attributes
    /// expected. A null request type leaves out the type attribute, and an anonymous-object
    /// selector adds each of its members as a field. A blank URL or an empty script method means no
    /// attributes at all, and a null dependent value leaves out dependentvalue. Decimal() defaults
    /// to two decimals with negatives allowed, hence the minus and the German comma in the pattern;
    /// the required attribute comes from MVC because Price is a non-nullable decimal.
    /// </summary>
    public static TheoryData<IValidator<Model>, string, string> Rules => new()
    {
        { new InlineValidator<Model> { v => v.RuleFor(x => x.Address).Remote("/check", "GET", null, (x, _) => Task.FromResult(true)).WithMessage("{PropertyName}") }, "Address",
            "data-val=true,data-val-remote=Address,data-val-remote-additionalfields=*.Address,data-val-remote-type=GET,data-val-remote-url=/check" },
        { new InlineValidator<Model> { v => v.RuleFor(x => x.Address).Remote("/check", null, x => new { x.Address, x.City }, x => true).WithMessage("{PropertyName}") }, "Address",
            "data-val=true,data-val-remote=Address,data-val-remote-additionalfields=*.Address,*.City,data-val-remote-url=/check" },
        { new InlineValidator<Model> { v => v.RuleFor(x => x.Address).Remote(" ", "GET", null, x => true) }, "Address", "" },
        { new InlineValidator<Model> { v => v.RuleFor(x => x.Code).Script("check", "message", (x, _) => Task.FromResult(true)).WithMessage("{PropertyName}") }, "Code",
            "data-val=true,data-val-script=Code,data-val-script-message-method=message,data-val-script-method=check" },
        { new InlineValidator<Model> { v => v.RuleFor(x => x.Code).Script("", null, x => true) }, "Code", "" },
        { new InlineValidator<Model> { v => v.RuleFor(x => x.Note).RequiredIf(x => x.City, null).WithMessage("{PropertyName} needs {DependentProperty}") }, "Note",
            "data-val=true,data-val-requiredif=Note needs City,data-val-requiredif-dependentproperty=City" },
        { new InlineValidator<Model> { v => v.RuleFor(x => x.Price).Decimal().WithMessage("{PropertyName}") }, "Price",
            "data-val=true,data-val-currency=Price,data-val-currency-decimals=2,data-val-required=The Price field is required.,pattern=[-0-9,]*" },
    };

    [Theory]
    [MemberData(nameof(Rules))]
    public void Adapter_EmitsItsAttributes(IValidator<Model> validator, string property, string expected)
    {
        // The expected messages and the pattern assume the de-DE culture that UiCulture.Run is
        // given.
        UiCulture.Run("de-DE", () =>
        {
            var attributes = Render(validator, property);

            // Sorting by key makes the joined string independent of the order in which attributes
            // are added; an empty result means not even data-val was added.
            Assert.Equal(expected, string.Join(",", attributes.OrderBy(a => a.Key).Select(a => a.Key + "=" + a.Value)));
        });
    }

    /// <summary>
    /// The attributes that a rendered input gets, through the client validator provider that
    /// AddValidation registers.
    /// </summary>
    private static Dictionary<string, string> Render(IValidator<Model> validator, string property)
    {
        // Only logging, MVC core with views and the library are registered, so every attribute
        // comes from AddValidation's adapters or from MVC's own metadata.
        var services = new ServiceCollection().AddLogging();
        services.AddMvcCore().AddViews();
        services.AddValidation();
        // Registered as IValidator<Model>, the type of the theory parameter, so it matches the
        // Model property being rendered.
        services.AddSingleton(validator);
        using var provider = services.BuildServiceProvider();
        var httpContext = new DefaultHttpContext { RequestServices = provider };
        // The accessor gets the same context whose RequestServices hold the validator.
        provider.GetRequiredService<IHttpContextAccessor>().HttpContext = httpContext;
        var explorer = provider.GetRequiredService<IModelMetadataProvider>()
            .GetModelExplorerForType(typeof(Model), new Model()).GetExplorerForProperty(property);
        var attributes = new Dictionary<string, string>();
        provider.GetRequiredService<ValidationHtmlAttributeProvider>()
            .AddValidationAttributes(new ViewContext { HttpContext = httpContext, ClientValidationEnabled = true, FormContext = new FormContext() }, explorer, attributes);
        return attributes;
    }
}
