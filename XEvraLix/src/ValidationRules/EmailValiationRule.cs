/*
 * Accepts a value only when it is a string that matches a fixed email pattern.
 */
using System;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Globalization;

namespace XEvraLix.ValidationRules
{
    public class EmailValiationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            System.String strValue = value as System.String;

            if (strValue == null || !Regex.IsMatch(strValue, @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$"))
            {
                return new ValidationResult(false, "Enter a valid email");
            }

            return new ValidationResult(true, null);
        }
    }
}
