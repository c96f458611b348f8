/*
 * Checks the AddValidation overloads end to end on a test server. Each test builds a host through
 * Post, with only the given in-memory settings as configuration, posts a JSON body to
 * TestController, and inspects the status, the body and the resulting Settings options. Sync rules
 * run through FluentValidation's automatic validation unless AutoValidation is false. Async rules
 * run through a filter once AsyncValidation is true, whether that comes from the configuration
 * root, a named section, a section object or a delegate. The last test uses the example site's
 * form instead.
 */
using System.Net;
using System.Text;
using FluentValidation;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Quasar.Common.Validation.Tests;

public class StartupTests
{
    [Fact]
    public async Task AddValidation_Types_RunsFluentValidationsAutoValidation()
    {
        // "-1" fails the two-decimal, no-negative rule, so the 400 body carries its message.
        var (status, body, _) = await Post((s, _) => s.AddValidation(typeof(PaymentValidator)), "payment", "{\"amount\":\"-1\"}");

        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.Contains("Amount must be positive.", body);
        // A fresh collection shows that validators are registered as scoped services.
        var services = new ServiceCollection().AddValidation(typeof(PaymentValidator));
        Assert.Equal(ServiceLifetime.Scoped, services.Single(d => d.ServiceType == typeof(IValidator<Payment>)).Lifetime);
    }

    [Fact]
    public async Task AddValidation_AutoValidationFalse_LetsABadBodyThrough()
    {
        // With automatic validation switched off in configuration, the same invalid body reaches
        // the action and gets 200.
        var (status, _, settings) = await Post((s, c) => s.AddValidation(c, typeof(PaymentValidator)), "payment", "{\"amount\":\"-1\"}",
            "Validation:AutoValidation=false");

        Assert.Equal(HttpStatusCode.OK, status);
        Assert.False(settings.AutoValidation);
    }

    public static TheoryData<Action<IServiceCollection, IConfiguration>> AsyncOverloads => new()
    {
        (s, c) => s.AddValidation(c, typeof(VoucherValidator)),
        (s, c) => s.AddValidation(c, "Custom", typeof(VoucherValidator)),
        (s, c) => s.AddValidation(c.GetSection("Custom"), typeof(VoucherValidator)),
        (s, _) => s.AddValidation(o => o.AsyncValidation = true, typeof(VoucherValidator)),
    };

    [Theory]
    [MemberData(nameof(AsyncOverloads))]
    public async Task AddValidation_AsyncValidation_RunsAsyncRulesThroughTheFilter(Action<IServiceCollection, IConfiguration> addValidation)
    {
        // Both keys are set so that each overload finds AsyncValidation=true wherever it reads.
        string[] config = ["Validation:AsyncValidation=true", "Custom:AsyncValidation=true"];

        var (bad, body, settings) = await Post(addValidation, "voucher", "{\"coupon\":\"EXPIRED\"}", config);
        var (good, _, _) = await Post(addValidation, "voucher", "{\"coupon\":\"SPRING\"}", config);

        Assert.Equal(HttpStatusCode.BadRequest, bad);
        Assert.Contains("Coupon has expired.", body);
        Assert.Equal(HttpStatusCode.OK, good);
        Assert.True(settings.AsyncValidation);
    }

    [Fact]
    public async Task AsyncAutoValidation_SkipsAnArgumentThatWasNotBound()
    {
        // An empty body fails binding, so the 400 comes from binding, and the coupon rule must not
        // add its message for the unbound argument.
        var (status, body, _) = await Post((s, _) => s.AddValidation(o => o.AsyncValidation = true, typeof(VoucherValidator)), "voucher", "");

        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.DoesNotContain("Coupon has expired.", body);
    }

    [Fact]
    public async Task Example_WritesAsyncFailuresIntoTheFormsModelState()
    {
        await using var factory = new WebApplicationFactory<Program>();
        var client = factory.CreateClient();

        // Each field breaks one rule: a negative amount, shipping without an address, the post
        // code 0000 and an expired coupon.
        var bad = await client.PostAsync("/", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["Amount"] = "-1", ["Ship"] = "true", ["PostCode"] = "0000", ["Coupon"] = "EXPIRED" }));
        var good = await client.PostAsync("/", new FormUrlEncodedContent(new Dictionary<string, string>
            { ["Amount"] = "1.50", ["Ship"] = "true", ["Address"] = "Main St", ["PostCode"] = "1234", ["Coupon"] = "SPRING" }));

        var html = await bad.Content.ReadAsStringAsync();
        // The closing span tag shows that each message was rendered inside a field's message
        // element, so the async failures reached ModelState.
        foreach (var message in new[] { "Amount must be a positive amount.</span>", "Address is required when shipping.</span>", "Post Code is not delivered to.</span>", "Coupon has expired.</span>" })
            Assert.Contains(message, html);
        Assert.Contains("The form is valid.", await good.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Posts a JSON body to a test host whose validation addValidation sets up from the given
    /// "key=value" settings.
    /// </summary>
    private static async Task<(HttpStatusCode, string, Settings)> Post(Action<IServiceCollection, IConfiguration> addValidation,
        string path, string json, params string[] settings)
    {
        // The application name is the test assembly's, so MVC discovers TestController there.
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ApplicationName = typeof(StartupTests).Assembly.GetName().Name });
        builder.WebHost.UseTestServer();
        // Clearing the sources leaves only the given settings, so no environment variable or
        // settings file can change the outcome.
        builder.Configuration.Sources.Clear();
        // Each setting must be "key=value"; any text after a second '=' is dropped.
        builder.Configuration.AddInMemoryCollection(settings.Select(s => s.Split('=')).Select(s => KeyValuePair.Create(s[0], s[1])));
        builder.Services.AddControllers();
        addValidation(builder.Services, builder.Configuration);
        await using var app = builder.Build();
        app.MapControllers();
        await app.StartAsync();

        var response = await app.GetTestClient().PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json"));

        // Settings are read after the request to show what the overload bound.
        return (response.StatusCode, await response.Content.ReadAsStringAsync(), app.Services.GetRequiredService<IOptions<Settings>>().Value);
    }
}
