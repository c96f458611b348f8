/*
 * Declares the delivery rules whose settings the example form renders as client attributes and
 * whose checks run on the server.
 */
using FluentValidation;

namespace Quasar.Common.Validation.Example.Models;

/// <summary>
/// The async rules, run by AsyncAutoValidation before the delivery endpoint.
/// </summary>
public class DeliveryValidator : AbstractValidator<Delivery>
{
    public DeliveryValidator()
    {
        // Posts to the endpoint with City as an additional field; on the server, only the post
        // code "0000" fails.
        RuleFor(x => x.PostCode).Remote("/api/delivery", "POST", x => x.City,
                (x, _) => Task.FromResult(x.PostCode != "0000"))
            .WithMessage("{PropertyName} is not delivered to.");
        // Names the client method and message method; on the server, only the coupon "EXPIRED"
        // fails.
        RuleFor(x => x.Coupon).Script("checkCoupon", "couponMessage",
                (x, _) => Task.FromResult(x.Coupon != "EXPIRED"))
            .WithMessage("{PropertyName} has expired.");
    }
}
