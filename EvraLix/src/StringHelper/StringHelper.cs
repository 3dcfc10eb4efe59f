using System;
using System.Collections.Generic;
using System.Globalization;

namespace EvraLix.StringHelper
{
    public static class StringHelper
    {
        /// <summary>
        /// Convert byte array to string including spaces between the hex chars
        /// </summary>
        /// <param name="byteArray">byte array which should be converted</param>
        /// <returns>String in form for example " 68 13 13 "</returns>
        public static string ConvertToHexStringWithSpace(this byte[] byteArray)
        {
            string temp = "";
            foreach (int i in byteArray)
            {
                // Format "X" never yields an empty string, and values up to 0xFF give at most two
                // digits.
                string particle = i.ToString("X");
                if (particle.Length == 0)
                {
                    particle = "00";
                }
                if (particle.Length == 1)
                {
                    particle = "0" + particle;
                }
                // Each byte is preceded by a space, so the result starts with a space: { 0x68,
                // 0x13 } gives " 68 13".
                temp = temp + " " + particle;
            }
            return temp;
        }


        /// <summary>
        /// Convert hex string with spaces to byte array
        /// </summary>
        /// <param name="input">Hex String with spaces for example "68 13 13 68 47 fd 47 00 00 00 00 00 00 90 "</param>
        /// <returns>Output List of bytes for example the list will contain the byte 0x68,..</returns>
        public static List<byte> ConvertHexStringWithSpaceToByteArray(string input)
        {
            List<byte> output = new List<byte>();
            foreach (string number in input.Split(' '))
            {
                // Splitting on single spaces yields empty pieces for leading, trailing or doubled
                // spaces, which are skipped.
                if (number.Length > 0)
                {
                    int hexValue = int.Parse(number, NumberStyles.HexNumber);
                    // Pieces above FF are cut to their low byte, so "1FF" becomes 0xFF; non-hex
                    // text throws a FormatException.
                    output.Add((byte)hexValue);
                }
            }
            return output;
        }



        /// <summary>
        /// Convert integer to hex string representation, for example 255 will be converted to "FF"
        /// </summary>
        /// <param name="value">Integer value</param>
        /// <returns>Correspondending string representation</returns>
        public static string ConvertToHexString(int value)
        {
            // Negative values are not checked here; -1 would format as eight hex digits.
            if (value > 0xFF)
            {
                throw new InvalidOperationException("Number '" + value.ToString() + "' too big");
            }

            string temp = value.ToString("X");
            if (temp.Length == 0)
            {
                temp = "00";
            }
            if (temp.Length == 1)
            {
                temp = "0" + temp;
            }
            return temp;
        }


		/// <summary>
		/// returns a string representation for "current" date and time for logging purpose
		/// </summary>
		/// <returns></returns>
		public static string GetCurrentDateTimeString()
		{
			// Milliseconds are not padded, so 7 ms shows as ":7". All parts come from one reading of
			// the clock.
			DateTime now = DateTime.Now;
			return now.ToShortDateString() + " " + now.ToLongTimeString() + ":" + now.Millisecond.ToString();
		}
    }
}
