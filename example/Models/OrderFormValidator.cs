using FluentValidation;

namespace Quasar.Common.Validation.Example.Models;

/// <summary>
/// The sync rules, checked on the server and rendered as data-val-* attributes on the form.
/// </summary>
public class OrderFormValidator : AbstractValidator<OrderForm>
{
    public OrderFormValidator()
    {
        RuleFor(x => x.Amount).Decimal(2, false)
            .WithMessage("{PropertyName} must be a positive amount.");
        RuleFor(x => x.Address).RequiredIf(x => x.Ship, true)
            .WithMessage("{PropertyName} is required when shipping.");
        RuleFor(x => x.PostCode).Remote("/api/delivery", "POST", x => x.City, x => x.PostCode != "0000")
            .WithMessage("{PropertyName} is not delivered to.");
        RuleFor(x => x.Coupon).Script("checkCoupon", "couponMessage", x => x.Coupon != "EXPIRED")
            .WithMessage("{PropertyName} has expired.");
    }
}
