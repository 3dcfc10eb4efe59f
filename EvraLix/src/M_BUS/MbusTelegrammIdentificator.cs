/*
 * Relabels the decoded items of two telegram layouts by their position, using a table of
 * translated names built once when the class is first used. Each item at a known position gets its
 * Name replaced. Positions below 7 and beyond the last case keep whatever name they had, and a
 * shorter list simply stops early. The datalogger layout also replaces the status item's value
 * with readable text decoded from its status bits.
 */
using EvraLix.Containers;

using EvraLix.Translation;

using System;

using System.Collections.Generic;





namespace EvraLix.M_BUS

{

    public static class MbusTelegrammIdentificator

    {

        /// <summary>
        /// In the datalogger layout, position 7 is the index, 8 the status and 9 the time stamp.
        /// Then four pairs, 10-11, 12-13, 14-15 and 16-17, are named after the energy registers in
        /// RegisterNaming order 0 to 3. The list is changed in place, and the ref is never
        /// reassigned.
        /// </summary>
        public static void Prof2DataloggerTelegram(ref List<MeterDataItem> meterDataItem)

        {

            for (int i = 0; i < meterDataItem.Count; i++)

            {

                switch (i)

                {

                    case 7:

                        meterDataItem[i].Name = RegisterNaming[5];

                        break;

                    case 8:

                        meterDataItem[i].Name = RegisterNaming[6];

                        // The status text is built from the item's current Value, read as decimal
                        // text, before MBusValue is replaced.
                        meterDataItem[i].MBusValue = new MBusStringValue(GetDataloggerStatusString(meterDataItem[i].Value));

                        break;

                    case 9:

                        meterDataItem[i].Name = RegisterNaming[4];

                        break;

                    case 10:

                    case 11:

                        meterDataItem[i].Name = RegisterNaming[0];

                        break;

                    case 12:

                    case 13:

                        meterDataItem[i].Name = RegisterNaming[1];

                        break;

                    case 14:

                    case 15:

                        meterDataItem[i].Name = RegisterNaming[2];

                        break;

                    case 16:

                    case 17:

                        meterDataItem[i].Name = RegisterNaming[3];

                        break;

                }

            }

        }



        /// <summary>
        /// The readout layout has the same four energy pairs as the datalogger layout, but starting
        /// at position 7 instead of 10.
        /// </summary>
        public static void Prof2ReadoutTelegram(ref List<MeterDataItem> meterDataItem)

        {

            for (int i = 0; i < meterDataItem.Count; i++)

            {

                switch (i)

                {

                    case 7:

                    case 8:

                        meterDataItem[i].Name = RegisterNaming[0];

                        break;

                    case 9:

                    case 10:

                        meterDataItem[i].Name = RegisterNaming[1];

                        break;

                    case 11:

                    case 12:

                        meterDataItem[i].Name = RegisterNaming[2];

                        break;

                    case 13:

                    case 14:

                        meterDataItem[i].Name = RegisterNaming[3];

                        break;

                }

            }

        }



        /// <summary>
        /// Turns a decimal status number into the names of its set bits, one per line. A parse
        /// failure leaves status at 0 and so gives the same no-change text as a real 0. Bits 0 to 7
        /// map to RegisterNaming[9] to [16]; higher bits are ignored, so 256 gives an empty string.
        /// </summary>
        public static string GetDataloggerStatusString(string statusByte)

        {

            int status;

            int.TryParse(statusByte, out status);



            List<string> returnList = new List<string>();



            if (status == 0)

            {

                return RegisterNaming[8];

            }



            for (int i = 0; i < 8; i++)

            {

                int bitValue = (1 << i);



                // Each bit test is also traced to the console.
                Console.WriteLine("bitValue: " + bitValue + " ;status: " + status + " result: " + (bitValue & status));



                // check if i-th bit is set

                if ((bitValue & status) != 0)

                {

                    Console.WriteLine("Bit Position " + i + " = active");

                    // For example, status 5 has bits 0 and 2 set, so the result is
                    // RegisterNaming[9], a newline, then RegisterNaming[11].
                    returnList.Add(RegisterNaming[i + 9]);

                }

            }

            string returnString = "";



            for (int i = 0; i < returnList.Count; i++)

            {

                returnString += returnList[i];



                // A newline goes only between names, never after the last one.
                if (i < returnList.Count - 1)

                {

                    returnString += "\n";

                }

            }

            return returnString;

        }



        /// <summary>
        /// The methods above rely on this index order: 0 to 3 are the energy registers, 4 to 6 the
        /// datalogger fields, 8 the no-change state, and 9 to 16 one name per status bit. Being
        /// static readonly, the strings are fetched once, during type initialization.
        /// </summary>
        public static readonly string[] RegisterNaming =

        {

            TranslationManager.Instance.Translate("roActiveEnergyImport") as String,

            TranslationManager.Instance.Translate("roActiveEnergyExport") as String,

            TranslationManager.Instance.Translate("roReactiveEnergyImport") as String,

            TranslationManager.Instance.Translate("roReactiveEnergyExport") as String,

            TranslationManager.Instance.Translate("dleTimeStamp") as String,

            TranslationManager.Instance.Translate("dleDataloggerIndex") as String,

            TranslationManager.Instance.Translate("dleStatusByte") as String,

            TranslationManager.Instance.Translate("dle") as String,

            TranslationManager.Instance.Translate("dlStateNoChange") as String,

            TranslationManager.Instance.Translate("dlStateDateTimeChanged") as String,

            TranslationManager.Instance.Translate("dlStateCtRatioChanged") as String,

            TranslationManager.Instance.Translate("dlStateVtRatioChanged") as String,

            TranslationManager.Instance.Translate("dlStateImpLenChanged") as String,

            TranslationManager.Instance.Translate("dlStateImpRatChanged") as String,

            TranslationManager.Instance.Translate("dlStatePowerFailure") as String,

            TranslationManager.Instance.Translate("dlStateTimeSyncOutstanding") as String,

            TranslationManager.Instance.Translate("dlStateLogbookFull") as String

        };

    }

}
