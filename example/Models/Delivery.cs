namespace Quasar.Common.Validation.Example.Models;

/// <summary>
/// The JSON body of the delivery endpoint.
/// </summary>
public class Delivery
{
    public string PostCode { get; set; }

    public string City { get; set; }

    public string Coupon { get; set; }
}
