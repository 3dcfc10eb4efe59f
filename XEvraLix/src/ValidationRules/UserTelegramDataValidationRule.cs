/*
 * Accepts user telegram text only if the shared hex-string converter can turn it into bytes.
 */
using System;
using System.Windows.Controls;
using EvraLix.StringHelper;

namespace XEvraLix.ValidationRules
{
    public class UserTelegramDataValidationRule : ValidationRule
    {

        public override ValidationResult Validate(object value,
        System.Globalization.CultureInfo cultureInfo)
        {
            String hexString = (String)value;
            try
            {
                // The returned bytes are discarded; only whether the conversion throws matters,
                // and its message becomes the error text.
                EvraLix.StringHelper.StringHelper.ConvertHexStringWithSpaceToByteArray(hexString);
            }
            catch (System.Exception e)
            {
                return new ValidationResult(false, e.Message);
            }


            return new ValidationResult(true, null);
        }
    }
}
