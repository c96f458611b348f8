/*
 * Holds the models, validators and controller that the tests share. Model carries one property per
 * rule case, including a list and a non-nullable decimal. Payment and Voucher are request bodies,
 * one with a sync rule and one with an async rule. TestController's actions only return 200, so
 * any 400 comes from binding or validation.
 */
using FluentValidation;
using Microsoft.AspNetCore.Mvc;

namespace Quasar.Common.Validation.Tests;

public class Model
{
    public string Address { get; set; }

    public bool Ship { get; set; }

    public string City { get; set; }

    public string Note { get; set; }

    public string Code { get; set; }

    public List<string> Items { get; set; }

    public decimal Price { get; set; }
}

/// <summary>
/// A body with a sync rule, and one with an async rule, for the registration tests.
/// </summary>
public class Payment
{
    public string Amount { get; set; }
}

public class Voucher
{
    public string Coupon { get; set; }
}

public class PaymentValidator : AbstractValidator<Payment>
{
    public PaymentValidator() =>
        RuleFor(x => x.Amount).Decimal(2, false).WithMessage("Amount must be positive.");
}

public class VoucherValidator : AbstractValidator<Voucher>
{
    /// <summary>
    /// No message method is given, so only the script method is set.
    /// </summary>
    public VoucherValidator() =>
        RuleFor(x => x.Coupon).Script("checkCoupon", null, (x, _) => Task.FromResult(x.Coupon != "EXPIRED"))
            .WithMessage("Coupon has expired.");
}

[ApiController]
public class TestController : ControllerBase
{
    [HttpPost("payment")]
    public IActionResult Pay(Payment payment) => Ok();

    [HttpPost("voucher")]
    public IActionResult Redeem(Voucher voucher) => Ok();
}
