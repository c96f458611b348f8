/*
 * Shows the order form empty on GET and, on POST, shows it again with whether binding and
 * validation left ModelState valid.
 */
using Microsoft.AspNetCore.Mvc;
using Quasar.Common.Validation.Example.Models;

namespace Quasar.Common.Validation.Example.Controllers;

public class HomeController : Controller
{
    [HttpGet]
    public IActionResult Index() => View(new OrderForm());

    [HttpPost]
    public IActionResult Index(OrderForm form)
    {
        // ModelState already holds every validation failure at this point, so the flag reflects
        // all rules, async ones included.
        ViewData["Valid"] = ModelState.IsValid;
        return View(form);
    }
}
