namespace Quasar.Common.Validation.Example.Models;

/// <summary>
/// The form that the home page renders and posts back.
/// </summary>
public class OrderForm
{
    public string Amount { get; set; }

    public bool Ship { get; set; }

    public string Address { get; set; }

    public string PostCode { get; set; }

    public string City { get; set; }

    public string Coupon { get; set; }
}
