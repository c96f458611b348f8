using Quasar.Common.Validation;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllersWithViews();
// Settings come from the "Validation" section of appsettings.json; the validators from this assembly.
builder.Services.AddValidation(builder.Configuration, typeof(Program));

var app = builder.Build();

app.MapDefaultControllerRoute();

app.Run();
