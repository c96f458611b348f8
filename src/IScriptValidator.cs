/*
 * Script function names read by ScriptClientValidator for sync and async script validators.
 */
namespace Quasar.Common.Validation;

public interface IScriptValidator
{
    string Method { get; set; }

    string MessageMethod { get; set; }
}
