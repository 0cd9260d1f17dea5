/*
 * A validation attribute that reads a bool property of the validated object by reflection. Only
 * while that property is true does it refuse a null value or one whose text is not a double.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace GUI.DataAnnotations
{
    /// <summary>
    /// A number that is required only while the named bool property is true (as NullableDatabaseEntry does for text).
    /// </summary>
    public class NullableNumeric : ValidationAttribute
    {
        private readonly string _visibilityPropertyName;

        public NullableNumeric(string visibilityPropertyName)
        {
            _visibilityPropertyName = visibilityPropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // The name is looked up on the object's runtime type on each call, so only a public
            // property is found; a missing name throws instead of failing validation.
            var visibilityProperty = validationContext.ObjectType.GetProperty(_visibilityPropertyName);
            if (visibilityProperty == null)
            {
                throw new ArgumentException($"Property {_visibilityPropertyName} not found");
            }

            // The cast assumes a bool property; null or another type throws. Hidden entries always
            // pass.
            var isVisible = (bool)visibilityProperty.GetValue(validationContext.ObjectInstance);
            if (!isVisible)
            {
                return ValidationResult.Success;
            }

            if (value == null)
            {
                return new ValidationResult(ErrorMessage ?? "Entry is Required");
            }

            // Checked through ToString, so both a double and numeric text pass; "abc" gives the
            // number message. A set ErrorMessage replaces either default text.
            if (!double.TryParse(value.ToString(), out _))
            {
                return new ValidationResult(ErrorMessage ?? "Entry must be a number");
            }

            return ValidationResult.Success;
        }
    }
}
