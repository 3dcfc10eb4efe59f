/*
 * Accepts text that parses as an integer within Min to Max, inclusive. Both bounds default to
 * zero, so a rule with neither bound set accepts only "0".
 */
using System;
using System.Windows.Controls;

namespace XEvraLix.ValidationRules
{
    public class RangeValiationRule : ValidationRule
    {
        private int _min;
        private int _max;

        public int Min
        {
            get { return _min; }
            set { _min = value; }
        }
        public int Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int number = 0;
            try
            {
                String inString = (String)value;
                // Empty text skips parsing and is checked as 0, so it passes only when the range
                // includes zero.
                if (inString.Length > 0)
                {
                    number = int.Parse(inString);
                }
            }
            catch (System.Exception e)
            {
                // Non-numeric or overflowing text lands here, as do a null value and a non-string
                // value, which fail at the cast or at Length.
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }

            // With Min 1 and Max 12, "13" fails and the message ends in "1 - 12.".
            if ((number < Min) || (number > Max))
            {
                return new ValidationResult(false, (EvraLix.Translation.TranslationManager.Instance.Translate("rangeValidationText") as String) + " " + Min.ToString() + " - " + Max.ToString() + ".");
            }
            return new ValidationResult(true, null);
        }

    }
}
