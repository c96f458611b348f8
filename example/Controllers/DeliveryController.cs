using Microsoft.AspNetCore.Mvc;
using Quasar.Common.Validation.Example.Models;

namespace Quasar.Common.Validation.Example.Controllers;

/// <summary>
/// A bad body gets 400 with the rules' messages before the action runs.
/// </summary>
[ApiController]
[Route("api/delivery")]
public class DeliveryController : ControllerBase
{
    [HttpPost]
    public IActionResult Post(Delivery delivery) => Ok();
}
