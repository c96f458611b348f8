/*
 * Runs the server side of the custom rules against Model with FluentValidation. Decimal is checked
 * for parsing text in the current UI culture, for negatives and for a decimal-typed property.
 * RequiredIf is checked for when a dependent property's value makes a value required. Remote and
 * Script are checked for failing only when their sync or async check returns false.
 */
using FluentValidation;

namespace Quasar.Common.Validation.Tests;

public class RuleTests
{
    /// <summary>
    /// A comma is not the decimal separator in en-US, so "1,5" fails there, while de-DE accepts
    /// "-1,5"; a null amount passes even with negatives disallowed.
    /// </summary>
    [Theory]
    [InlineData("en-US", true, "-1.5", true)]
    [InlineData("en-US", false, "-1.5", false)]
    [InlineData("en-US", true, "1,5", false)]
    [InlineData("de-DE", true, "-1,5", true)]
    [InlineData("en-US", true, "abc", false)]
    [InlineData("en-US", false, null, true)]
    public void Decimal_ParsesInTheUiCulture(string culture, bool allowNegative, string amount, bool valid)
    {
        var validator = new InlineValidator<Model> { v => v.RuleFor(x => x.Address).Decimal(2, allowNegative) };

        UiCulture.Run(culture, () => Assert.Equal(valid, validator.Validate(new Model { Address = amount }).IsValid));
    }

    [Fact]
    public void Decimal_PassesADecimalTypedProperty()
    {
        // Zero decimals and no negatives, yet -1.5 is expected to pass, so the rule must leave a
        // decimal-typed value unchecked.
        var validator = new InlineValidator<Model> { v => v.RuleFor(x => x.Price).Decimal(0, false) };

        Assert.True(validator.Validate(new Model { Price = -1.5m }).IsValid);
    }

    /// <summary>
    /// Address and Items are required while Ship is true, with an empty list counting as missing;
    /// Note is required only once City has a value. Code is tied to a property Model lacks and
    /// fails in every row. Errors follow the rules' order.
    /// </summary>
    [Theory]
    [InlineData(true, null, null, 0, "Address,Items,Code")]
    [InlineData(true, "Main St", "Paris", 1, "Note,Code")]
    [InlineData(false, null, null, 0, "Code")]
    public void RequiredIf_RequiresTheValueWhenTheOtherPropertyMatches(bool ship, string address, string city, int items, string failing)
    {
        var validator = new InlineValidator<Model>
        {
            v => v.RuleFor(x => x.Address).RequiredIf(x => x.Ship, true),
            v => v.RuleFor(x => x.Items).RequiredIf(x => x.Ship, true),
            v => v.RuleFor(x => x.Note).RequiredIf(x => x.City, null),
            v => v.RuleFor(x => x.Code).SetValidator(new RequiredIfValidator<Model, string>("Unknown", null)),
        };
        var model = new Model { Ship = ship, Address = address, City = city, Items = Enumerable.Repeat("item", items).ToList() };

        var result = validator.Validate(model);

        Assert.Equal(failing, string.Join(",", result.Errors.Select(e => e.PropertyName)));
    }

    [Theory]
    [InlineData(false, "BAD", true)]
    [InlineData(true, "BAD", false)]
    [InlineData(true, "GOOD", true)]
    public async Task RemoteAndScript_FailWhenTheCheckFails(bool withCheck, string code, bool valid)
    {
        // A null check makes each rule pass, which the first row expects.
        Func<Model, bool> check = withCheck ? x => x.Code != "BAD" : null;
        Func<Model, CancellationToken, Task<bool>> asyncCheck = withCheck ? (x, _) => Task.FromResult(x.Code != "BAD") : null;
        IValidator<Model>[] validators =
        [
            new InlineValidator<Model> { v => v.RuleFor(x => x.Code).Remote("/check", "GET", x => x.City, check) },
            new InlineValidator<Model> { v => v.RuleFor(x => x.Code).Remote("/check", "GET", x => x.City, asyncCheck) },
            new InlineValidator<Model> { v => v.RuleFor(x => x.Code).Script("check", "message", check) },
            new InlineValidator<Model> { v => v.RuleFor(x => x.Code).Script("check", "message", asyncCheck) },
        ];

        // All four forms, Remote or Script with a sync or async check, must give the same result;
        // ValidateAsync runs both kinds.
        foreach (var validator in validators)
            Assert.Equal(valid, (await validator.ValidateAsync(new Model { Code = code })).IsValid);
    }
}
