/*
 * Validation attribute that accepts a value whose string form parses as a double or an int under
 * the current culture. The caller supplies the error message.
 */
using System.ComponentModel.DataAnnotations;

namespace GUI.DataAnnotations
{
    public class Numeric : ValidationAttribute
    {
        public Numeric(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public override bool IsValid(object value)
        {
            // For null, value?.ToString() gives null, so both parses fail and the value is
            // invalid. For example, "42" and "3.5" pass and "abc" fails.
            if (double.TryParse(value?.ToString(), out _))
                return true;

            if (int.TryParse(value?.ToString(), out _))
                return true;
            
            return false;
        }
    }
}
