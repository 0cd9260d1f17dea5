/*
 * Validation attribute whose check depends on another property of the same object, named in the
 * constructor. If that property is false, any value passes. If it is true, null fails, and a
 * non-null value passes only if its string form matches the same character pattern as
 * DatabaseEntry. A custom ErrorMessage, if set, replaces both default failure messages.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System;

namespace GUI.DataAnnotations
{
    public class NullableDatabaseEntry : ValidationAttribute
    {
        private readonly string _visibilityPropertyName;

        public NullableDatabaseEntry(string visibilityPropertyName)
        {
            _visibilityPropertyName = visibilityPropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // The lookup is made on the runtime type of the object being validated, so the named
            // property must be public on that type.
            var visibilityProperty = validationContext.ObjectType.GetProperty(_visibilityPropertyName);
            if (visibilityProperty == null)
            {
                // A wrong property name throws here instead of producing a validation error.
                throw new ArgumentException($"Property {_visibilityPropertyName} not found");
            }

            // The property must hold a bool. Any other type, or a null bool?, makes this cast
            // throw.
            var isVisible = (bool)visibilityProperty.GetValue(validationContext.ObjectInstance);
            if (!isVisible)
            {
                return ValidationResult.Success;
            }

            // An empty string is not null, so it reaches the pattern check and fails there,
            // because "+" needs at least one character.
            if (value == null)
            {
                return new ValidationResult(ErrorMessage ?? "Entry is Required");
            }

            var input = value.ToString();

            var pattern = @"^[A-Za-z0-9\s.,;:_()\-\?!]+$";
            if (!Regex.IsMatch(input, pattern))
            {
                return new ValidationResult(ErrorMessage ?? "Illegal Characters Detected");
            }

            return ValidationResult.Success;
        }
    }
}     
