/*
 * Dependency settings read by RequiredIfClientValidator to emit its data attributes.
 */
namespace Quasar.Common.Validation;

public interface IRequiredIfValidator
{
    string DependentProperty { get; set; }

    object DependentValue { get; set; }
}
