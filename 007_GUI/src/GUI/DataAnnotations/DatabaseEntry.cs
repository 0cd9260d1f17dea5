/*
 * Validation attribute that accepts a value only if its string form is non-empty and uses only
 * letters, digits, whitespace and a few punctuation marks.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace GUI.DataAnnotations
{
    public class DatabaseEntry : ValidationAttribute
    {  
        public DatabaseEntry()
        {
            ErrorMessage = "Illegal characters in entry.";
        }

        public override bool IsValid(object value)
        {
            // Null becomes an empty string, and the pattern's "+" needs at least one character, so
            // null and empty both fail. For example, "Hello, world!" passes and "a@b" fails.
            var input = value == null ? string.Empty : value.ToString();

            var pattern = @"^[A-Za-z0-9\s.,;:_()\-\?!]+$";  
            return Regex.IsMatch(input, pattern);
        }

    }
}
