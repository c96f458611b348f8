/*
 * Server rule that makes a property required depending on another property, which is read by name
 * through reflection on the object being validated.
 */
using System.Collections;
using System.Reflection;
using FluentValidation;
using FluentValidation.Validators;

namespace Quasar.Common.Validation;

public class RequiredIfValidator<T, TProp> : PropertyValidator<T, TProp>, IRequiredIfValidator
{
    public string DependentProperty { get; set; }

    public object DependentValue { get; set; }

    public RequiredIfValidator(string dependentProperty, object dependentValue)
    {
        DependentProperty = dependentProperty;
        DependentValue = dependentValue;
    }

    public override string Name => "RequiredIfValidator";

    public override bool IsValid(ValidationContext<T> context, TProp value)
    {
        // A non-null value passes unless it is an empty collection; a string is not an
        // ICollection, so "" passes.
        if (!value.IsNull())
        {
            var collection = value as ICollection;
            if (collection != null && collection.Count > 0)
            {
                return true;
            }
            else if (value is not ICollection)
            {
                return true;
            }
        }

        PropertyInfo dependentProperty = context.InstanceToValidate?.GetType().GetProperty(DependentProperty);

        // A missing dependent property, or a null object to validate, fails the rule.
        if (dependentProperty.IsNull())
        {
            return false;
        }

        object dependentValue = dependentProperty.GetValue(context.InstanceToValidate, null);

        // Example with DependentValue "US": an empty field fails when the other property is "US"
        // and passes otherwise. Equals is type-sensitive, so a boxed int 1 does not match a long
        // 1.
        if (DependentValue != null)
            return !DependentValue.Equals(dependentValue);

        // With no DependentValue, an empty field passes only while the dependent property is null.
        return dependentValue.IsNull();
    }
}
