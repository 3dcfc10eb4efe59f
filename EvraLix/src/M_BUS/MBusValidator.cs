/*
 * Checks text entered as a secondary address or datalogger index and returns false plus a
 * translated error text when it does not fit. Both checks cap length at eight and accept only
 * digits and letters A to F after upper-casing. The address needs exactly eight characters, while
 * the index needs one to eight that also parse as an int. Both expect a non-null string.
 */
using EvraLix.Translation;

using System;





namespace EvraLix.M_BUS

{

    public class MBusValidator

    {

        private const int SecondaryAddressLength = 8;



        public static bool ValidateSecondaryAddress(string address, out string errorText)

        {

            errorText = string.Empty;



            if (address.Length != SecondaryAddressLength)

            {

                errorText = TranslationManager.Instance.Translate("SecondaryAddrLengTxt") as string;

                // Any %d in the translated text becomes the required length, 8.
                errorText = errorText.Replace("%d", SecondaryAddressLength.ToString());

                return false;

            }



            address = address.ToUpper();



            foreach (char c in address)

            {

                // char.IsDigit accepts any Unicode decimal digit, so only non-digits are checked
                // against A to F.
                if (!char.IsDigit(c))

                {

                    if (c < 'A' || c > 'F')

                    {

                        errorText = TranslationManager.Instance.Translate("SecondaryHexDigitText") as string;

                        return false;

                    }

                }

            }





            return true;

        }



        public static bool ValidateDataloggerIndex(string address, out string errorText)

        {

            errorText = string.Empty;

            int length;

            // int.TryParse with its default style accepts surrounding whitespace and a leading
            // sign. So "-5" passes here but then fails the character loop below on '-', giving the
            // hex-digit error rather than the length error.
            if (address.Length > SecondaryAddressLength || address.Length == 0 || !int.TryParse(address, out length))

            {

                errorText = TranslationManager.Instance.Translate("SecondaryAddrLengTxt") as string;

                errorText = errorText.Replace("%d", SecondaryAddressLength.ToString());

                return false;

            }



            address = address.ToUpper();



            foreach (char c in address)

            {

                if (!char.IsDigit(c))

                {

                    if (c < 'A' || c > 'F')

                    {

                        errorText = TranslationManager.Instance.Translate("SecondaryHexDigitText") as string;

                        return false;

                    }

                }

            }





            return true;

        }

    }

}
