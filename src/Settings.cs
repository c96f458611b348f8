/*
 * Options that decide in Startup which server-side auto validation gets registered.
 */
namespace Quasar.Common.Validation;

public sealed class Settings
{
    public bool AutoValidation { get; set; } = true;

    public bool AsyncValidation { get; set; } = false;
}
