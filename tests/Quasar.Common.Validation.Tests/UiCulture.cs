using System.Globalization;

namespace Quasar.Common.Validation.Tests;

/// <summary>
/// Runs a test body under another UI culture and puts the old one back.
/// </summary>
internal static class UiCulture
{
    public static void Run(string name, Action action)
    {
        var previous = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(name);
        try
        {
            action();
        }
        finally
        {
            CultureInfo.CurrentUICulture = previous;
        }
    }
}
