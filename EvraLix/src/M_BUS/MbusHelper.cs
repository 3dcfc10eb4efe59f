using System;
using System.Collections.Generic;
using System.Linq;
using EvraLix.Containers;
using EvraLix.Translation;

namespace EvraLix.M_BUS
{
    /// <summary>
    /// All members are static and the class keeps no state of its own. Per-telegram state travels
    /// in the MBusReadoutHeader passed in. Record decoding works by removing consumed bytes from
    /// the front of a List&lt;byte&gt; that the caller owns.
    /// </summary>
    public class MBusHelper
    {
        /// <summary>
        /// Checks the incomming telegram.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        public static MBusTelegramState CheckIncommingTelegram(ICollection<byte> telegram)
        {
            // An empty collection counts as too short, the same result a partial frame gets, not
            // as a wrong frame.
            if (telegram.Count == 0)
            {
                return MBusTelegramState.TelegramTooShort;
            }

            // A lone byte equal to the ACK constant is the only single-byte frame accepted; any
            // other single byte falls through to the start-byte checks below.
            if(telegram.Count == 1 && telegram.ElementAt(0) == MBusConstants.MBusAck)
            {
                return MBusTelegramState.TelegramIsAck;
            }

            // The short frame layout checked here is the start byte, bytes 1 and 2, a checksum at
            // index 3 and the end byte at index 4, five bytes in all.
            if (telegram.ElementAt(0) == MBusConstants.MBusShortStart)
            {
                // Fewer than five bytes after a short start byte cannot yet hold the end byte, so
                // they count as too short rather than wrong. Bytes past index 4 are not examined.
                if (telegram.Count < 5)
                {
                    return MBusTelegramState.TelegramTooShort;
                }

                else
                {
                    if (telegram.ElementAt(4) != MBusConstants.MBusEnd)
                    {
                        return MBusTelegramState.TelegramWrong;
                    }

                    // The checksum is the sum of bytes 1 and 2 truncated to a byte, the same sum
                    // CalculateChecksumForIncommingTelegram computes for a short frame. Example:
                    // 0x7B plus 0xFE is 0x179, kept as 0x79, so index 3 must hold 0x79.
                    var telegramCheckSum = (byte)(telegram.ElementAt(1) + telegram.ElementAt(2));
                    if (telegramCheckSum != telegram.ElementAt(3))
                    {
                        return MBusTelegramState.TelegramIsCrcWrong;
                    }

                    return MBusTelegramState.TelegramIsShortTelegram;
                }
            }
            // Anything that is neither ACK nor short must open with the long start byte. A long
            // frame repeats that start byte at index 3 and carries its length twice, at indexes 1
            // and 2.
            if (telegram.ElementAt(0) != MBusConstants.MBusLongStart)
            {
                return MBusTelegramState.TelegramWrong;
            }
            else
            {
                // Four bytes are needed before the second start byte and both length copies can be
                // read.
                if (telegram.Count < 4)
                {
                    return MBusTelegramState.TelegramTooShort;
                }
                else
                {
                    // The byte at index 3 must repeat the long start byte; any other value marks
                    // the frame wrong.
                    if (telegram.ElementAt(3) != MBusConstants.MBusLongStart)
                    {
                        return MBusTelegramState.TelegramWrong;
                    }
                    else
                    {
                        // The two length bytes must match. A mismatch marks the frame wrong, not
                        // corrupted, so such a frame never reaches the checksum test.
                        if (telegram.ElementAt(1) != telegram.ElementAt(2))
                        {
                            return MBusTelegramState.TelegramWrong;
                        }
                        else
                        {
                            // A long frame holds four leading bytes, L payload bytes, a checksum
                            // and an end byte, L + 6 in total, so this test demands Count > L + 5.
                            // Example: L = 3 needs at least 9 bytes, and 8 bytes give TooShort.
                            // Longer collections pass here and are judged by their last two bytes.
                            var telegramLentgthToRead = telegram.ElementAt(1) + 5;
                            if (telegramLentgthToRead >= telegram.Count)
                            {
                                return MBusTelegramState.TelegramTooShort;
                            }
                            else
                            {
                                // The end byte is taken from the last element, not from index L +
                                // 5, so any bytes trailing a frame move the position where the end
                                // byte is expected.
                                if (telegram.Last() != MBusConstants.MBusEnd)
                                {
                                    return MBusTelegramState.TelegramWrong;
                                }
                                else
                                {
                                    // now we check the telegrams checksum
                                    var telegramChkSum = CalculateChecksumForIncommingTelegram(telegram);
                                    // The checksum byte sits just before the end byte.
                                    // CalculateChecksumForIncommingTelegram sums from index 4 up
                                    // to that byte, which covers exactly the L payload bytes when
                                    // the collection holds one frame.
                                    if (telegram.ElementAt(telegram.Count - 2) != telegramChkSum)
                                    {
                                        return MBusTelegramState.TelegramIsCrcWrong;
                                    }
                                    return MBusTelegramState.TelegramIsLongTelegram;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the meter data from readout telegram.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        public static ICollection<MeterDataItem> GetMeterDataFromReadoutTelegram(MBusReadoutHeader mBusHeader, ICollection<byte> telegram)
        {
            // Each early exit returns an empty list instead of null, so callers can enumerate the
            // result without a null check. The readers chosen below build their own lists.
            var metereData = new List<MeterDataItem>();

            // Only a minimal length is checked here. Start, end and checksum are not re-tested;
            // they are the job of CheckIncommingTelegram.
            if (telegram.Count < 4)
            {
                return metereData;
            }

            // Only frames whose C field equals the readout-data constant are decoded; any other
            // control byte yields an empty list.
            if (telegram.ElementAt(MBusConstants.MBusCFieldPositionInRSP_UD) != MBusConstants.MBusCFieldReadoutData)
            {
                return metereData;
            }

            // The CI byte selects the header layout. The 12-byte and 4-byte variants decode data
            // records, the application-error variant decodes an error code, and any other CI value
            // gives an empty list.
            var ci = (CiField) telegram.ElementAt(MBusConstants.MBusCiFieldPositionInRSP_UD);
            switch (ci)
            {
                case CiField.CiField12ByteHeader:
                    return ReadDataWith12ByteHeader(mBusHeader, telegram);

                case CiField.CiField4ByteHeader:
                    return ReadDataWith4ByteHeader(mBusHeader, telegram);

                case CiField.CiFieldReportOfApplicationErrors:
                    return ReadApplicationErrors(mBusHeader, telegram);

                // Unknown CI values return a fresh empty list; no item records which CI value was
                // met.
                default:
                    return new List<MeterDataItem>();
            }
        }

        /// <summary>
        /// Reads the data with12 byte header.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        private static ICollection<MeterDataItem> ReadDataWith12ByteHeader(MBusReadoutHeader mBusHeader, ICollection<byte> telegram)
        {
            // Header items come first in the returned list, in the order the header parser adds
            // them: primary address, secondary address, manufacturer, version, medium, access
            // counter, status. The index checks near the end of this method rely on that order.
            var metereData = new List<MeterDataItem>();
            // parse the header
            ParseMbusReadoutTelegramHeader(mBusHeader, telegram, metereData);
            // When the header announces any signature type other than unencrypted, no record is
            // decoded. A single item with the translated unsupported-encryption text is appended
            // after the header items instead.
            if (mBusHeader.SignatureType != SignatureType.SignatureUnencrypted)
            {
                var encryptedTeleItem = new MeterDataItem();
                // The item gets only a name and no value, so it carries the message alone.
                encryptedTeleItem.Name = TranslationManager.Instance.Translate("unsupportedEncryptionType") as String;
                metereData.Add(encryptedTeleItem);
            }
            else
            {
                // we now have to remove the byte that we read in our ParseMbusReadoutTelegramHeader method
                var telegramCopy = telegram.ToList();
                // The working copy is trimmed so its head is the first DIF of the data area; 19
                // bytes come before it in this layout. The original collection stays untouched
                // because every record read mutates only this copy.
                telegramCopy.RemoveRange(0, 19);

                // Each pass consumes one record from the front. The last two bytes, checksum and
                // end byte, are never read as a record, so the loop stops once two or fewer
                // remain.
                while (telegramCopy.Count > 2)
                {
                    var meterDataItem = new MeterDataItem();
                    try
                    {
                        // An exception here, such as an index past the end caused by a truncated
                        // record, stops decoding. Items decoded so far, header items included, are
                        // still returned.
                        GetValueFromMBusTelegram(telegramCopy, meterDataItem, mBusHeader);
                    }
                    catch (Exception)
                    {
                        // A malformed record leaves no known place for the next one.
                        break;
                    }
                    // The item is added only after its record decoded without an exception, so a
                    // half-filled item never reaches the list.
                    metereData.Add(meterDataItem);
                }
            }
            // A known EMU layout is recognised by shape alone: item 2 is the manufacturer mark,
            // item 3 the version, and the item count tells the readout telegram (31 items) from
            // the data-logger telegram (18 items). Both counts include the seven header items, so
            // any change to header parsing shifts them. The list goes by ref, so the identificator
            // can replace it.
            if (metereData.Count == 31 && metereData[2].Value == "EMU" && metereData[3].Value == "25")
            {
                MbusTelegrammIdentificator.Prof2ReadoutTelegram(ref metereData);
                // Writes an empty line to the console; it has no effect on the returned data.
                Console.WriteLine();
            }
            else if (metereData.Count == 18 && metereData[2].Value == "EMU" && metereData[3].Value == "25")
            {
                MbusTelegrammIdentificator.Prof2DataloggerTelegram(ref metereData);
                Console.WriteLine();
            }
            return metereData;
        }

        /// <summary>
        /// Reads the data with4 byte header.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        private static ICollection<MeterDataItem> ReadDataWith4ByteHeader(MBusReadoutHeader mBusHeader, ICollection<byte> telegram)
        {
            var meterDataItems = new List<MeterDataItem>();
            // The short header yields three items, primary address, access counter and status, and
            // records the signature bytes in the header.
            ParseMbusReadoutTelegramShortHeader(mBusHeader, telegram, meterDataItems);
            var telegramCopy = telegram.ToList();
            // Eleven bytes come before the first record in this layout, eight fewer than in the
            // 12-byte variant. Those eight are the four secondary-address bytes, two manufacturer
            // bytes, one version byte and one medium byte that only the long header carries.
            telegramCopy.RemoveRange(0, 11);
            // This path has neither a try/catch nor a signature check, so an exception from a
            // malformed record propagates to the caller, and the signature fields set by
            // ReadSignature are not consulted.
            while (telegramCopy.Count > 2)
            {
                // then read the information from our telegram
                var meterDataItem = new MeterDataItem();
                GetValueFromMBusTelegram(telegramCopy, meterDataItem, mBusHeader);
                meterDataItems.Add(meterDataItem);
            }
            return meterDataItems;
        }

        /// <summary>
        /// Gets the value from M bus telegram.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        /// <param name="meterItem">The meter item.</param>
        /// <param name="header">The readout header.</param>
        /// <returns></returns>
        public static ICollection<byte> GetValueFromMBusTelegram(List<byte> telegram, MeterDataItem meterItem, MBusReadoutHeader header)
        {
            // The DIF is decoded as bits 0 to 3 for the data field (value coding and length), bits
            // 4 and 5 for the function field, bit 6 for the lowest storage bit and bit 7 for the
            // extension flag. Example: DIF 0x0C gives data field 12, function 0 (instantaneous),
            // storage 0 and no DIFE.
            var dataByte = telegram.ElementAt(0);
            var dataValueType = (MBusValueType)(dataByte & 15);
            var deviceStorage = (dataByte & 64) >> 6;
            var functionField = (dataByte & 48) >> 4;

            // Function field values map 0 to instantaneous, 1 to maximum, 2 to minimum and 3 to
            // error state. Two bits cover all four cases, so ValueType is always set.
            switch (functionField)
            {
                case 0:
                    meterItem.ValueType = EvraLix.Containers.ValueType.InstantaneousValue;
                    break;

                case 1:
                    meterItem.ValueType = EvraLix.Containers.ValueType.MaximumValue;
                    break;

                case 2:
                    meterItem.ValueType = EvraLix.Containers.ValueType.MininumValue;
                    break;

                case 3:
                    meterItem.ValueType = EvraLix.Containers.ValueType.ValueDuringErrorState;
                    break;
            }
            // StorageNumber starts from the DIF's single storage bit. ParseDife adds higher bits
            // from each DIFE, which is why it must be assigned here, before the DIFE loop.
            meterItem.StorageNumber = deviceStorage;
            // The list head stays on the DIF until all DIFEs are read. Each pass removes the
            // current byte, parses the new head as DIFE number dife and continues while its bit 7
            // is set, for at most ten DIFEs. Example: 0x84 0x40 removes 0x84, parses 0x40 as DIFE
            // 0 and stops.
            var hasExtensionBit = (dataByte & 128) == 0x80;
            // maximal 10 dife possible
            for (var dife = 0; dife < 10 & hasExtensionBit; dife++)
            {
                telegram.RemoveAt(0);
                var difeBit = telegram.ElementAt(0);
                ParseDife(difeBit, meterItem, dife);
                hasExtensionBit = (difeBit & 128) == 0x80;
            }
            // now we are at the begining of the VIF
            // first we remove the DIF we used the byte before to read out the value type
            // then we jump to the next byte
            telegram.RemoveAt(0);


            // no vif in case of special functions
            if (dataValueType != MBusValueType.ValueSpecialFunctions)
            {
                // ParseVif leaves the last byte of the VIF block at the head, either the VIF
                // itself or its last extension, and the RemoveAt that follows drops it, so the
                // head lands on the first value byte. Special-function DIFs have no VIF, so for
                // them the head is already at the data.
                ParseVif(telegram, meterItem, header, dataValueType);

                // then we jump to the next byte
            telegram.RemoveAt(0);
            }
            // now we're at the beginning of the datafield
            switch (dataValueType)
            {
                // Each fixed-size coding reads its bytes from the head in wire order and removes
                // exactly that many, which leaves the next record's DIF at the head.
                case MBusValueType.Value1ByteInt:
                    meterItem.MBusValue = new MBusIntegerValue(telegram.ElementAt(0));
                    telegram.RemoveRange(0, 1);
                    break;

                case MBusValueType.Value2ByteInt:
                    meterItem.MBusValue = new MBusIntegerValue(telegram.ElementAt(0), telegram.ElementAt(1));
                    telegram.RemoveRange(0, 2);
                    break;

                case MBusValueType.Value3ByteInt:
                    meterItem.MBusValue = new MBusIntegerValue(telegram.ElementAt(0), telegram.ElementAt(1), telegram.ElementAt(2));
                    telegram.RemoveRange(0, 3);
                    break;

                case MBusValueType.Value4ByteInt:
                    meterItem.MBusValue = new MBusIntegerValue(telegram.ElementAt(0), telegram.ElementAt(1), telegram.ElementAt(2), telegram.ElementAt(3));
                    telegram.RemoveRange(0, 4);
                    break;

                // The 4-byte float has the same length as the 32-bit integer coding but is wrapped
                // as MBusFloatValue.
                case MBusValueType.Value4ByteFloat:
                    meterItem.MBusValue = new MBusFloatValue(telegram.ElementAt(0), telegram.ElementAt(1), telegram.ElementAt(2), telegram.ElementAt(3));
                    telegram.RemoveRange(0, 4);
                    break;

                case MBusValueType.Value6ByteInt:
                    meterItem.MBusValue = new MBusIntegerValue(telegram.ElementAt(0), telegram.ElementAt(1), telegram.ElementAt(2), telegram.ElementAt(3),
                        telegram.ElementAt(4), telegram.ElementAt(5));
                    telegram.RemoveRange(0, 6);
                    break;

                case MBusValueType.Value8ByteInt:
                    meterItem.MBusValue = new MBusIntegerValue(telegram.ElementAt(0), telegram.ElementAt(1), telegram.ElementAt(2), telegram.ElementAt(3),
                        telegram.ElementAt(4), telegram.ElementAt(5), telegram.ElementAt(6), telegram.ElementAt(7));
                    telegram.RemoveRange(0, 8);

                    break;

                // BCD codings hold two digits per byte, so 2, 4, 6, 8 and 12 digits take 1, 2, 3,
                // 4 and 6 bytes.
                case MBusValueType.Value2Bcd:
                    meterItem.MBusValue = new MBusBcdValue(telegram.ElementAt(0));
                    telegram.RemoveRange(0, 1);
                    break;

                case MBusValueType.Value4Bcd:
                    meterItem.MBusValue = new MBusBcdValue(telegram.ElementAt(0), telegram.ElementAt(1));
                    telegram.RemoveRange(0, 2);
                    break;

                case MBusValueType.Value6Bcd:
                    meterItem.MBusValue = new MBusBcdValue(telegram.ElementAt(0), telegram.ElementAt(1), telegram.ElementAt(2));
                    telegram.RemoveRange(0, 3);
                    break;

                case MBusValueType.Value8Bcd:
                    meterItem.MBusValue = new MBusBcdValue(telegram.ElementAt(0), telegram.ElementAt(1), telegram.ElementAt(2), telegram.ElementAt(3));
                    telegram.RemoveRange(0, 4);
                    break;

                case MBusValueType.Value12Bcd:
                    meterItem.MBusValue = new MBusBcdValue(telegram.ElementAt(0), telegram.ElementAt(1), telegram.ElementAt(2), telegram.ElementAt(3),
                        telegram.ElementAt(4), telegram.ElementAt(5));
                    telegram.RemoveRange(0, 6);
                    break;

                case MBusValueType.ValueVariableLength:
                    // The first byte is used directly as the number of bytes that follow. Example:
                    // 03 41 42 43 yields a three-byte array value and removes four bytes in all.
                    var valueLength = telegram.First();
                    telegram.RemoveAt(0);
                    meterItem.MBusValue = new MBusDataArrayValue(telegram.GetRange(0, valueLength));
                    telegram.RemoveRange(0, valueLength);
                    break;

                case MBusValueType.ValueSpecialFunctions:
                    // 0x2F is an idle filler: the records after it follow at once.
                    if (dataByte != 0x2F)
                    {
                        // For other special-function DIFs the manufacturer handler takes the rest
                        // of the telegram except its last two bytes, or at most 16 bytes for KAM,
                        // as one item. The 0x2F filler consumes nothing beyond the DIF already
                        // removed.
                        HandleManufacturerSpecificSpecialFunctions(telegram, meterItem, header.ManufacturerMark);
                    }
                    break;

                case MBusValueType.ValueNoData:
                    // nothing follows this bytes
                    break;
            }
            // This runs after the value is read because the EMU-family relabelling chooses
            // import/export and inductive/capacitive from the sign of the decoded value.
            HandleManufactuererSpecificStuff(meterItem,header.ManufacturerMark);
            // The returned collection is the same list that was passed in, now shorter by one
            // record. Callers in this class ignore the return value and rely on the mutation.
            return telegram;
        }

        /// <summary>
        /// Reads the application errors.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        private static ICollection<MeterDataItem> ReadApplicationErrors(MBusReadoutHeader mBusHeader, ICollection<byte> telegram)
        {
            var meterData = new List<MeterDataItem>();
            // read the first bytes like normal, its the header, everything behind it is the content
            byte positionToRead = MBusConstants.MBusPrimaryAddrPositionInRSP_UD;
            var primaryAddressItem = ReadPrimaryAddress(telegram, positionToRead, mBusHeader);
            meterData.Add(primaryAddressItem);
            positionToRead += 2;

            // Primary address 253 marks a frame that also carries the secondary-address block, and
            // only then are secondary address, manufacturer, version and medium read. Example:
            // without that block the error byte sits 2 bytes after the primary address; with it, 2
            // + 4 + 2 + 1 + 1 = 10 bytes after.
            if (primaryAddressItem.MBusValue.GetValueAsInt(primaryAddressItem.ValueMultiplier) == 253)
            {
                // secondary add is included
                var secondaryaddressItem = ReadSecondaryAddress(telegram, positionToRead, mBusHeader);
                meterData.Add(secondaryaddressItem);
                positionToRead += 4;
                var manufaturerMarkItem = ReadManufacturerMark(telegram, positionToRead, mBusHeader);
                meterData.Add(manufaturerMarkItem);
                positionToRead += 2;
                MeterDataItem versionItem = ReadVersion(telegram, positionToRead, mBusHeader);
                meterData.Add(versionItem);
                positionToRead += 1;
                var mediumItem = ReadMedium(telegram, positionToRead, mBusHeader);
                meterData.Add(mediumItem);
                positionToRead += 1;
            }

            // now the error item
            var applicationErrorItem = new MeterDataItem();
            applicationErrorItem.Name = TranslationManager.Instance.Translate("applicationError") as string;
            var errorIdent = string.Empty;
            // Only the single byte at the cursor is decoded. Any value outside the listed cases
            // falls to the default and shows the translated unknown-error text.
            switch ((MBusApplicationErrors) telegram.ElementAt(positionToRead))
            {
                case MBusApplicationErrors.ApplicationErrorUnspecified:
                    errorIdent = TranslationManager.Instance.Translate("unspecifiedError") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorUnimplementedCiField:
                    errorIdent = TranslationManager.Instance.Translate("unimplementedCiField") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorBufferToLong:
                    errorIdent = TranslationManager.Instance.Translate("bufferTooLong") as string;
                    break;
                case MBusApplicationErrors.ApplicationErrorToManyRecords:
                    errorIdent = TranslationManager.Instance.Translate("tooManyRecords") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorPrematureEndOfRecord:
                    errorIdent = TranslationManager.Instance.Translate("prematureEndOfRecord") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorMoreThan10Dife:
                    errorIdent = TranslationManager.Instance.Translate("moreThan10Dife") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorMoreThan10Vife:
                    errorIdent = TranslationManager.Instance.Translate("moreThan10Vife") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorBusy:
                    errorIdent = TranslationManager.Instance.Translate("applicationBusy") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorTooManyReadouts:
                    errorIdent = TranslationManager.Instance.Translate("TooManyReadouts") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorAccessDenied:
                    errorIdent = TranslationManager.Instance.Translate("accessDenied") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorCommandUnknown:
                    errorIdent = TranslationManager.Instance.Translate("commandUnknown") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorParameterMissing:
                    errorIdent = TranslationManager.Instance.Translate("parameterMissing") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorUnknownReceiverAddress:
                    errorIdent = TranslationManager.Instance.Translate("unknownReceiverAddress") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorDecryptionKeyFails:
                    errorIdent = TranslationManager.Instance.Translate("decryptionKeyFails") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorEncryptionMethodNotSupported:
                    errorIdent = TranslationManager.Instance.Translate("encryptionMethodMethodNotSupported") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorSignatureNotSupported:
                    errorIdent = TranslationManager.Instance.Translate("sigantureNotSupported") as string;
                    break;

                case MBusApplicationErrors.ApplicationErrorDynamiApplicationError:
                    errorIdent = TranslationManager.Instance.Translate("dynamicError") as string;
                    break;
                default:
                       errorIdent = TranslationManager.Instance.Translate("unknownError") as string;
                       break;
            }
            // The error is stored as a translated string value, so consumers see text, not the
            // numeric code.
            applicationErrorItem.MBusValue = new MBusStringValue(errorIdent);
            meterData.Add(applicationErrorItem);
            return meterData;
        }

        /// <summary>
        /// Converts to date time type F.
        /// </summary>
        /// <param name="dateTime">The date time.</param>
        /// <param name="buffer">The buffer.</param>
        public static void ConvertToDateTimeTypeF(DateTime dateTime, ICollection<byte> buffer)
        {
            // Type F packs minute, hour, day with the low year bits, and month with the high year
            // bits into four bytes. Seconds are dropped, and no flag bits are set in the minute
            // and hour bytes.
            buffer.Add((byte)dateTime.Minute);
            buffer.Add((byte)dateTime.Hour);
            // Years are stored as an offset from 2000. Year bits 0 to 2 go into bits 5 to 7 of the
            // day byte, and bits 3 and up are shifted left one place into bits 4 to 7 of the month
            // byte. Example: 2023 gives 23 (binary 10111), first filler 0xE0 and second filler
            // 0x20.
            var year = dateTime.Year - 2000;
            var firstFillerByte = (byte)(year & 0x7);
            firstFillerByte <<= 5;

            var secondFillerByte = (byte)(year & 0xF8);
            secondFillerByte <<= 1;

            // Addition acts as bitwise OR here because day (at most 31) and month (at most 12) use
            // only the low five and four bits that the fillers leave clear. Example: 15 June 2023
            // gives day byte 0xEF and month byte 0x26.
            buffer.Add((byte)(dateTime.Day + firstFillerByte));
            buffer.Add((byte)(dateTime.Month + secondFillerByte));
        }


        /// <summary>
        /// Converts a date time of type F to a DateTime.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        public static DateTime ConvertSystemTimeTypeFToDateTime(ICollection<byte> buffer)
        {
            // Reverses ConvertToDateTimeTypeF. Each field is masked to its bit width first, which
            // strips any flags that share those bytes. Example: 1E 0E EF 26 decodes to minute 30,
            // hour 14, day 15, month 6 and year 16 + 7 = 23, that is 2023-06-15 14:30:00.
            var day = buffer.ElementAt(2) & 0x1F;
            var minute = buffer.ElementAt(0) & 0x3F;
            var hour = buffer.ElementAt(1) & 0x1F;
            var month = buffer.ElementAt(3) & 0x0F;
            // Shifting the high nibble of byte 3 right by one turns its bits 4 to 7 into year bits
            // 3 to 6, and the top three bits of byte 2 supply year bits 0 to 2. The char type
            // survives the compound shift and add and widens to int when added to 2000.
            var year = (char)(buffer.ElementAt(3) & 0xF0);
            year >>= 1;
            year += (char)(((buffer.ElementAt(2) & 0xE0) >> 5));
            // Out-of-range fields, such as month 0 or day 0, make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            return new DateTime(2000 + year, month, day, hour, minute, 0);
        }

		/// <summary>
		/// Converts a date of type G to a DateTime.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		public static DateTime ConvertSystemTimeTypeGToDateTime(ICollection<byte> buffer)
		{
			// Type G is a date only, laid out like the last two bytes of type F: day with year
			// bits 0 to 2 in byte 0, and month with year bits 3 to 6 in byte 1. Example: EF 26
			// gives 2023-06-15.
			var day = buffer.ElementAt(0) & 0x1F;
			var month = buffer.ElementAt(1) & 0x0F;
			var year = (char)(buffer.ElementAt(1) & 0xF0);
			year >>= 1;
			year += (char)(((buffer.ElementAt(0) & 0xE0) >> 5));
			// No time fields are read, so the result is midnight of the decoded date.
			return new DateTime(2000 + year, month, day);
		}

        public static DateTime ConvertSystemTimeTypeJToDateTime(ICollection<byte> buffer)
        {
            // Type J holds only a time of day, as second, minute and hour in three bytes, so the
            // date comes from the local clock at the moment of decoding. Example: 2D 1E 0E gives
            // 14:30:45 today.
            var second = buffer.ElementAt(0) & 0x3F;
            var minute = buffer.ElementAt(1) & 0x3F;
            var hour = buffer.ElementAt(2) & 0x1F;
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minute, second);
        }

        public static DateTime ConvertSystemTimeTypeIToDateTime(ICollection<byte> buffer)
        {
            var second = buffer.ElementAt(0) & 0x3F;
            var minute = buffer.ElementAt(1) & 0x3F;
            var hour = buffer.ElementAt(2) & 0x1F;
            var day = buffer.ElementAt(3) & 0x1F;
            var month = buffer.ElementAt(4) & 0x0F;
            var year = (char)(buffer.ElementAt(4) & 0xF0);
            year >>= 1;
            year += (char) (((buffer.ElementAt(3) & 0xE0) >> 5));

            return new DateTime(2000 + year, month , day, hour, minute, second);
        }

         /// <summary>
        /// Parses the mbus readout telegram header.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        private static void ParseMbusReadoutTelegramHeader(MBusReadoutHeader mBusHeader, ICollection<byte> telegram, List<MeterDataItem> meterDataItems)
        {
            // Each Read call both adds a display item and stores the raw field in mBusHeader. The
            // record decoding that follows reads Medium and ManufacturerMark from the header, so
            // this must run before any GetValueFromMBusTelegram call.
            var primaryAddressItem = ReadPrimaryAddress(telegram, MBusConstants.MBusPrimaryAddrPositionInRSP_UD, mBusHeader);
            meterDataItems.Add(primaryAddressItem);

            var secondaryaddressItem = ReadSecondaryAddress(telegram, MBusConstants.MBusSecondaryAddrPositionInRSP_UD, mBusHeader);
            meterDataItems.Add(secondaryaddressItem);

            var manufaturerMarkItem = ReadManufacturerMark(telegram, MBusConstants.MBusManufacturerMarkPositionInRSP_UD, mBusHeader);
            meterDataItems.Add(manufaturerMarkItem);

            var versionItem = ReadVersion(telegram, MBusConstants.MBusVersionPositionInRSP_UD, mBusHeader);
            meterDataItems.Add(versionItem);

            var mediumItem = ReadMedium(telegram, MBusConstants.MBusMediumPositionInRSP_UD, mBusHeader);
            meterDataItems.Add(mediumItem);

            var accessCounterItem = ReadAccessCounter(telegram, MBusConstants.MBusAccessCounterPositionInRSP_UD, mBusHeader);
            meterDataItems.Add(accessCounterItem);

            var statusItem = ReadStatus(telegram, MBusConstants.MBusstatusPositionInRSP_UD, mBusHeader);
            meterDataItems.Add(statusItem);

            // The bytes at the encryption-length and encryption-mode positions feed ReadSignature,
            // and its result decides whether ReadDataWith12ByteHeader decodes the records at all.
            ReadSignature(mBusHeader, telegram.ElementAt(MBusConstants.MBusstatusEncryptionDataLength), telegram.ElementAt(MBusConstants.MBusstatusEncryptionModeLength));
        }


        /// <summary>
        /// Parses the mbus readout telegram short header.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        private static void ParseMbusReadoutTelegramShortHeader(MBusReadoutHeader mBusHeader, ICollection<byte> telegram, List<MeterDataItem> meterDataItems)
        {
            // The short header has no secondary address, manufacturer, version or medium, so those
            // header fields keep whatever values they held before this call.
            var primaryAddressItem = ReadPrimaryAddress(telegram, MBusConstants.MBusPrimaryAddrPositionInRSP_UD, mBusHeader);
            meterDataItems.Add(primaryAddressItem);
            var accessCounterItem = ReadAccessCounter(telegram, MBusConstants.MBusShortHeaderAccessCounter, mBusHeader);
            meterDataItems.Add(accessCounterItem);
            var statusItem = ReadStatus(telegram, MBusConstants.MBusShortHeaderStatus, mBusHeader);
            meterDataItems.Add(statusItem);
            // The signature bytes come from the short-header positions; ReadSignature maps them
            // exactly as it does for the long header.
            ReadSignature(mBusHeader, telegram.ElementAt(MBusConstants.MBusShortHeaderStatus1), telegram.ElementAt(MBusConstants.MBusShortHeaderStatus2));
        }

        /// <summary>
        /// Parses the dif.
        /// </summary>
        /// <param name="dife">The dife.</param>
        /// <param name="meterItem">The meter item.</param>
        /// <param name="numberOfDif">The index of the dife.</param>
        private static void ParseDife(byte dife, MeterDataItem meterItem, int numberOfDif)
        {
            // Each DIFE places its bits above those of the DIF and the earlier DIFEs: four storage
            // bits shifted by 4n + 1 (above the DIF's single bit), two tariff bits shifted by 2n,
            // and one device-unit bit shifted by n. Example: DIFE 0 = 0x52 adds storage 2 << 1 =
            // 4, tariff 1 and device unit 1.
            var dataValueType = dife & 0x0F;
            var tariff = (dife & 0x30) >> 4;
            var storageNumberExt = (dife & 0x40) >> 6;
            // Adding gives the same result as OR because each DIFE's bits land in positions no
            // earlier byte has filled. The long cast keeps the shift from overflowing an int for
            // the later DIFEs, since DIFE 9 shifts by 4 × 9 + 1 = 37 bits.
            meterItem.StorageNumber += ((long)dataValueType << ((numberOfDif * 4) + 1));
            meterItem.Tariff += (tariff << (numberOfDif * 2));
            meterItem.DeficeUnit += (storageNumberExt << numberOfDif);
        }

        /// <summary>
        /// Calculates the checksum for incomming telegram.
        /// </summary>
        /// <param name="correctTelegram">The incomming telegram.</param>
        public static byte CalculateChecksumForIncommingTelegram(ICollection<byte> correctTelegram)
        {
            // The sum is kept in a byte, so it wraps modulo 256 as each byte is added, which is
            // the M-Bus arithmetic checksum. An empty collection makes First() throw
            // InvalidOperationException.
            byte chk = 0;

            if (correctTelegram.First() == MBusConstants.MBusShortStart)
            {
                // A short frame's checksum covers bytes 1 and 2 only.
                for (var i = 1; i < 3; i++)
                {
                    chk += correctTelegram.ElementAt(i);
                }
            }
            else
            {
                // For any other start byte the sum runs from index 4 up to, but not including, the
                // second-last byte, which covers every byte between the second start byte and the
                // checksum. Example: a 9-byte frame sums indexes 4, 5 and 6.
                for (var i = 4; i < correctTelegram.Count() - 2; i++)
                {
                    chk += correctTelegram.ElementAt(i);
                }
            }
            return chk;
        }

        /// <summary>
        /// Parses the time vife.
        /// </summary>
        /// <param name="timeCooding">The time cooding.</param>
        /// <param name="meterDataItem">The meter data item.</param>
        private static void ParseTimeVife(byte timeCooding, MeterDataItem meterDataItem)
        {
            // The two-bit time code selects seconds, minutes, hours or days. Callers mask it with
            // 0x03, so every value maps and the unit is always overwritten.
            switch (timeCooding)
            {
                case 0:
                    meterDataItem.UnitName = TranslationManager.Instance.Translate("seconds") as string;
                    break;

                case 1:
                    meterDataItem.UnitName = TranslationManager.Instance.Translate("minutes") as string;
                    break;

                case 2:
                    meterDataItem.UnitName = TranslationManager.Instance.Translate("hours") as string;
                    break;

                case 3:
                    meterDataItem.UnitName = TranslationManager.Instance.Translate("days") as string;
                    break;
            }
        }

        /// <summary>
        /// Parses the time vife.
        /// </summary>
        /// <param name="timeCooding">The time cooding.</param>
        /// <param name="meterDataItem">The meter data item.</param>
        private static void ParseTimeVifeTypeC(byte timeCooding, MeterDataItem meterDataItem)
        {
            // Makes the same two-bit choice on a coarser scale: hours, days, months or years. It
            // serves the second-extension entries for duration since last cumulation and battery
            // operating time.
            switch (timeCooding)
            {
                case 0:
                    meterDataItem.UnitName = TranslationManager.Instance.Translate("hours") as string;
                    break;

                case 1:
                    meterDataItem.UnitName = TranslationManager.Instance.Translate("days") as string;
                    break;

                case 2:
                    meterDataItem.UnitName = TranslationManager.Instance.Translate("months") as string;
                    break;

                case 3:
                    meterDataItem.UnitName = TranslationManager.Instance.Translate("years") as string;
                    break;
            }
        }

        /// <summary>
        /// Gets the value format type.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        private static void ParseVif(List<byte> telegram, MeterDataItem meterDataItem, MBusReadoutHeader header, MBusValueType dataValueType)
        {
            // Ranges are tested on the VIF with bit 7 cleared, in ascending order, so each branch
            // needs only an upper bound. The low three bits, or two for temperature and pressure,
            // give a decimal exponent stored in ValueMultiplier. Example: VIF 0x13 is 19, in the
            // volume range, with exponent 3 and multiplier 3 − 6 = −3, so the raw value counts
            // units of 10^-3 m3.
            var vif = telegram.ElementAt(0);
            var vifWithoutExtension = vif & 0x7F;
            if ((vifWithoutExtension <= 7))
            {
                var exponent = (vifWithoutExtension & 0x07);
                // Medium 0x2 switches the name to the activeEnergy key.
                // HandleManufactuererSpecificStuff later matches that key to relabel reactive and
                // apparent values and to add import or export.
                if (header.Medium == 0x2)
                {
                    meterDataItem.Name = TranslationManager.Instance.Translate("activeEnergy") as string;
                }
                else
                {
                    meterDataItem.Name = TranslationManager.Instance.Translate("energy") as string;
                }

                // In the Wh range, exponents 0 to 7 become multipliers −3 to 4. Example: VIF 0x03
                // means whole Wh (multiplier 0), and VIF 0x06 means kWh (multiplier 3).
                meterDataItem.UnitName = "Wh";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if ((vifWithoutExtension <= 15))
            {
                var exponent = (vifWithoutExtension & 0x07);
                if (header.Medium == 0x2)
                {
                    meterDataItem.Name = TranslationManager.Instance.Translate("activeEnergy") as string;
                }
                else
                {
                    meterDataItem.Name = TranslationManager.Instance.Translate("energy") as string;
                }
                meterDataItem.UnitName = "J";
                meterDataItem.ValueMultiplier = exponent;
            }
            else if ((vifWithoutExtension <= 23))
            {
                var exponent = (vifWithoutExtension & 0x07);
                meterDataItem.Name = TranslationManager.Instance.Translate("volume") as string;
                meterDataItem.UnitName = "m3";
                meterDataItem.ValueMultiplier = exponent - 6;
            }
            else if ((vifWithoutExtension <= 31))
            {
                var exponent = (vifWithoutExtension & 0x07);
                meterDataItem.Name = TranslationManager.Instance.Translate("mass") as string;
                meterDataItem.UnitName = "kg";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if ((vifWithoutExtension <= 35))
            {
                // Time codings use only the low two bits, which ParseTimeVife turns into a unit.
                // The multiplier is zero because the unit already carries the scale.
                var timeCoding = (vifWithoutExtension & 0x03);
                meterDataItem.Name = TranslationManager.Instance.Translate("onTime") as string;
                ParseTimeVife((byte)timeCoding, meterDataItem);
                meterDataItem.ValueMultiplier = 0;
            }
            else if ((vifWithoutExtension <= 39))
            {
                var timeCoding = (vifWithoutExtension & 0x03);
                meterDataItem.Name = TranslationManager.Instance.Translate("operatingTime") as string;
                ParseTimeVife((byte)timeCoding, meterDataItem);
                meterDataItem.ValueMultiplier = 0;
            }
            else if ((vifWithoutExtension <= 47))
            {
                var exponent = (vifWithoutExtension & 0x07);
                if (header.Medium == 0x2)
                {
                    meterDataItem.Name = TranslationManager.Instance.Translate("activePower") as string;
                }
                else
                {
                    meterDataItem.Name = TranslationManager.Instance.Translate("power") as string;
                }
                meterDataItem.UnitName = "W";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if ((vifWithoutExtension <= 55))
            {
                var exponent = (vifWithoutExtension & 0x07);
                meterDataItem.Name = TranslationManager.Instance.Translate("power") as string;
                meterDataItem.UnitName = "J/h";
                meterDataItem.ValueMultiplier = exponent;
            }
            else if ((vifWithoutExtension <= 63))
            {
                var exponent = (vifWithoutExtension & 0x07);
                meterDataItem.Name = TranslationManager.Instance.Translate("volumeFlow") as string;
                meterDataItem.UnitName = "m3/h";
                meterDataItem.ValueMultiplier = exponent - 6;
            }
            else if ((vifWithoutExtension <= 71))
            {
                var exponent = (vifWithoutExtension & 0x07);
                meterDataItem.Name = TranslationManager.Instance.Translate("volumeFlowExt") as string;
                meterDataItem.UnitName = "m3/min";
                meterDataItem.ValueMultiplier = exponent - 7;
            }
            else if ((vifWithoutExtension <= 79))
            {
                var exponent = (vifWithoutExtension & 0x07);
                meterDataItem.Name = TranslationManager.Instance.Translate("volumeFlowExt") as string;
                meterDataItem.UnitName = "m3/s";
                meterDataItem.ValueMultiplier = exponent - 9;
            }
            else if ((vifWithoutExtension <= 87))
            {
                var exponent = (vifWithoutExtension & 0x07);
                meterDataItem.Name = TranslationManager.Instance.Translate("massFlow") as string;
                meterDataItem.UnitName = "kg/h";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if ((vifWithoutExtension <= 91))
            {
                // Temperature and pressure ranges span four codes each, so the exponent comes from
                // the low two bits. Example: VIF 0x5A is 90, flow temperature, exponent 2 and
                // multiplier −1, so a raw 523 reads as 52.3 °C.
                var exponent = (vifWithoutExtension & 0x03);
                meterDataItem.Name = TranslationManager.Instance.Translate("flowTemperature") as string;
                meterDataItem.UnitName = "°C";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if ((vifWithoutExtension <= 95))
            {
                var exponent = (vifWithoutExtension & 0x03);
                meterDataItem.Name = TranslationManager.Instance.Translate("returnTemperature") as string;
                meterDataItem.UnitName = "°C";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if ((vifWithoutExtension <= 99))
            {
                var exponent = (vifWithoutExtension & 0x03);
                meterDataItem.Name = TranslationManager.Instance.Translate("temperaturDifference") as string;
                meterDataItem.UnitName = "K";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if ((vifWithoutExtension <= 103))
            {
                // external temeprature
                var exponent = (vifWithoutExtension & 0x03);
                meterDataItem.Name = TranslationManager.Instance.Translate("externalTemperature") as string;
                meterDataItem.UnitName = "°C";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if ((vifWithoutExtension <= 107))
            {
                var exponent = (vifWithoutExtension & 0x03);
                meterDataItem.Name = TranslationManager.Instance.Translate("pressure") as string;
                meterDataItem.UnitName = "bar";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if ((vifWithoutExtension <= 108))
            {
                // Code 108 is a date, and its format is fixed to type G whatever the data length.
                meterDataItem.Name = TranslationManager.Instance.Translate("date") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
                meterDataItem.MBusValueFormat = MBusValueFormat.DateTimeTypeG;
            }
            else if ((vifWithoutExtension <= 109))
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("dateTime") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
                switch (dataValueType)
                {
                    case MBusValueType.Value2ByteInt:
                        meterDataItem.MBusValueFormat = MBusValueFormat.DateTimeTypeG;
                        break;
                    case MBusValueType.Value3ByteInt:
                        meterDataItem.MBusValueFormat = MBusValueFormat.DateTimeTypeJ;
                        break;
                    case MBusValueType.Value4ByteInt:
                        meterDataItem.MBusValueFormat = MBusValueFormat.DateTimeTypeF;
                        break;
                    case MBusValueType.Value6ByteInt:
                        meterDataItem.MBusValueFormat = MBusValueFormat.DateTimeTypeI;
                        break;
                    default:
                        meterDataItem.MBusValueFormat = MBusValueFormat.DateTimeTypeF;
                        break;
                }
            }
            else if ((vifWithoutExtension <= 110))
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("unitsForHca") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (vif == 0xEF)
            {
                // VIF 0xEF has the bit-cleared value 111 and would otherwise land in the reserved
                // branch below. Here the VIF is dropped so the byte after it becomes the head, and
                // no name or unit is set.
                telegram.RemoveAt(0);
            }
            else if ((vifWithoutExtension <= 111))
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if ((vifWithoutExtension <= 115))
            {
                // Averaging and actuality durations first clear the unit, then ParseTimeVife sets
                // it from the low two bits, so the final unit is always a time unit.
                var timeCoding = (vifWithoutExtension & 0x03);
                meterDataItem.Name = TranslationManager.Instance.Translate("averagingDuration") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
                ParseTimeVife((byte)timeCoding, meterDataItem);
            }
            else if ((vifWithoutExtension <= 119))
            {
                var timeCoding = (vifWithoutExtension & 0x03);
                meterDataItem.Name = TranslationManager.Instance.Translate("actualityDuration") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
                ParseTimeVife((byte)timeCoding, meterDataItem);
            }
            else if ((vifWithoutExtension <= 120))
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("fabricationNo") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if ((vifWithoutExtension <= 121))
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("identification") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if ((vifWithoutExtension <= 122))
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("address") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (vif == 0xFB)
            {
                // remove the extension byte
                telegram.RemoveAt(0);
                // With the 0xFB byte removed, the head is the extension code.
                // ParseAlternateExtendedVifCode reads it but does not remove it, so its bit 7 then
                // drives the combinable-VIFE loop below.
                ParseAlternateExtendedVifCode(telegram, meterDataItem);
            }
            else if (vifWithoutExtension == 0x7C)
            {
                // remove the extension byte
                telegram.RemoveAt(0);
                // variable vif are one byte following with a leading byte count
                var numberOfBytesVifTexT = telegram.First();
                // In a plain-text VIF the length byte and then the text follow, with characters
                // stored last-first, so the loop reads them backwards. Example: length 3 with
                // bytes 'h', 'W', 'k' gives the unit kWh.
                telegram.RemoveAt(0);
                var unitName = string.Empty;
                for (var i = numberOfBytesVifTexT - 1; i >= 0; i--)
                {
                    unitName += ((char)(telegram.ElementAt(i))).ToString();
                }
                meterDataItem.UnitName = unitName;
                // Only length − 1 bytes are removed, leaving the final text byte at the head in
                // the place the VIF byte would occupy; the caller's RemoveAt after ParseVif then
                // drops it.
                telegram.RemoveRange(0, numberOfBytesVifTexT - 1);
            }
            else if (vif == 0xFD)
            {
                // 0xFD announces the second extension table. As with 0xFB, the extension code
                // stays at the head, where the combinable-VIFE loop reads its bit 7.
                telegram.RemoveAt(0);
                ParseSecondExtendedVifCode(telegram, meterDataItem);
            }
            else if (vifWithoutExtension != 0x7E && vif == 0xFF)
            {
                // For 0xFF the VIF is dropped. For EMU, BZR and ECS the next byte is read with the
                // EMU-family table; other manufacturers only get the generic manufacturer-specific
                // name, and the byte is left at the head.
                telegram.RemoveAt(0);

                if (header.ManufacturerMark.Equals("EMU") ||
                    header.ManufacturerMark.Equals("BZR") ||
                    header.ManufacturerMark.Equals("ECS"))
                {
                    ParseEmuSpecificVife(telegram, meterDataItem);
                }
                else
                {
                    meterDataItem.Name = TranslationManager.Instance.Translate("manufacturerSpecific") as string;
                }
            }
            // While the head byte has bit 7 set, it is removed and the next byte is parsed as a
            // combinable VIFE, at most ten times. The first test looks at the VIF itself or the
            // extension code, so a VIF without bit 7 adds nothing. Example: 0x93 0x3B removes 0x93
            // and appends the forward-flow text for 0x3B.
            var hasNextCombinableVifCode = (telegram.ElementAt(0) & 0x80) == 0x80;
            for (var i = 0; i < 10 & hasNextCombinableVifCode; i++)
            {
                telegram.RemoveAt(0);
                ParseCominableVifeCodes(telegram, meterDataItem);
                hasNextCombinableVifCode = (telegram.ElementAt(0) & 0x80) == 0x80;
            }
        }

        /// <summary>
        /// Parses the cominable vife codes.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        /// <param name="meterDataItem">The meter data item.</param>
        private static void ParseCominableVifeCodes(List<byte> telegram, MeterDataItem meterDataItem)
        {
            var combinableVif = telegram.First();

            // The space is appended before any code is tested, so even codes that add no text
            // leave the name ending in a space. ParseEmuSpecificVife's own check then adds no
            // second one.
            if (meterDataItem.Name.Length != 0 && meterDataItem.Name.Last() != ' ')
            {
                meterDataItem.Name += " ";
            }

            var combinableVifValue = combinableVif & 0x7F;

            // Codes below 32 add no text.
            if (combinableVifValue < 32)
            {
                return;
            }

            if (combinableVifValue == 32)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perSecond") as string;
                return;
            }

            if (combinableVifValue == 33)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perMinute") as string;
                return;
            }

            if (combinableVifValue == 34)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perHour") as string;
                return;
            }

            if (combinableVifValue == 35)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perDay") as string;
                return;
            }

            if (combinableVifValue == 36)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perWeek") as string;
                return;
            }

            if (combinableVifValue == 37)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perMonth") as string;
                return;
            }

            if (combinableVifValue == 38)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perYear") as string;
                return;
            }

            if (combinableVifValue == 39)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perRevolutionMeasurement") as string;
                return;
            }

            // Codes 40 and 41, like 42 and 43 below, carry the channel number in bit 0. Example:
            // 41 appends the input-pulse text followed by a space and 1.
            if (combinableVifValue <= 41)
            {
                var number = combinableVifValue & 0x1;
                meterDataItem.Name += TranslationManager.Instance.Translate("incrementPerInputPulseOnInputChannel") as string;
                meterDataItem.Name += " " + number;
                return;
            }

            if (combinableVifValue <= 43)
            {
                var number = combinableVifValue & 0x1;
                meterDataItem.Name += TranslationManager.Instance.Translate("incrementPerOutputPulseonOutputChannel") as string;
                meterDataItem.Name += " " + number;
                return;
            }

            if (combinableVifValue == 44)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perLiter") as string;
                return;
            }

            if (combinableVifValue == 45)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perM3") as string;
                return;
            }

            if (combinableVifValue == 46)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perKg") as string;
                return;
            }

            if (combinableVifValue == 47)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perK") as string;
                return;
            }

            if (combinableVifValue == 48)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perKWh") as string;
                return;
            }

            if (combinableVifValue == 49)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perGJ") as string;
                return;
            }

            if (combinableVifValue == 50)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perKW") as string;
                return;
            }

            if (combinableVifValue == 51)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perKL") as string;
                return;
            }

            if (combinableVifValue == 52)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perV") as string;
                return;
            }

            if (combinableVifValue == 53)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("perA") as string;
                return;
            }

            if (combinableVifValue == 54)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("multipliedByS") as string;
                return;
            }

            if (combinableVifValue == 55)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("multipliedBySV") as string;
                return;
            }

            if (combinableVifValue == 56)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("multipliedBySA") as string;
                return;
            }

            if (combinableVifValue == 57)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("startDateOf") as string;
                return;
            }

            if (combinableVifValue == 58)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("vifContainsUncorrentUnit") as string;
                return;
            }

            if (combinableVifValue == 59)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("forwardFlow") as string;
                return;
            }

            if (combinableVifValue == 60)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("backwardFlow") as string;
                return;
            }

            // Codes 62 and 63 add no text beyond the space already appended.
            if (combinableVifValue == 62 || combinableVifValue == 63)
            {
                return;
            }

            // Matches 65 and 73. Bit 3 chooses upper or lower, and the remaining bits must equal
            // 65. Example: 0x49 appends the upper text and then the limit-exceeded text.
            if ((combinableVifValue & ~8) == 65)
            {
                if ((combinableVifValue & 0x08) == 0x08)
                {
                    meterDataItem.Name += TranslationManager.Instance.Translate("upper") as string;
                }
                else
                {
                    meterDataItem.Name += TranslationManager.Instance.Translate("lower") as string;
                }
                // The ?.ToString() form tolerates a null translation, in which case only the space
                // is appended.
                meterDataItem.Name += " " + TranslationManager.Instance.Translate("limitExceeds")?.ToString();
                return;
            }

            // Masking out bits 0, 2 and 3 matches eight codes between 0x42 and 0x4F. Those bits
            // select end or begin, last or first, and upper or lower. Example: 0x47 gives date of,
            // end, last, lower, limit exceeded.
            if ((combinableVifValue & ~13) == 66)
            {
                var upperLower = (combinableVifValue & 0x08) == 0x08;
                var endBegin = (combinableVifValue & 0x1) == 0x1;
                var lastFirst = (combinableVifValue & 0x4) == 0x4;

                meterDataItem.Name += TranslationManager.Instance.Translate("dateOf") as string;

                if (endBegin)
                {
                   meterDataItem.Name += " " + TranslationManager.Instance.Translate("end")?.ToString();
                }
                else
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("begin")?.ToString();
                }
                if (lastFirst)
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("last")?.ToString();
                }
                else
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("first")?.ToString();
                }

                if (upperLower)
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("upper")?.ToString();
                }
                else
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("lower")?.ToString();
                }

                meterDataItem.Name += " " + TranslationManager.Instance.Translate("limitExceeds")?.ToString();
                return;
            }

            // Covers 0x50 to 0x5F. Bit 3 chooses upper or lower, bit 2 last or first, and the low
            // two bits are appended as a number after a colon. Example: 0x5E gives duration of,
            // last, upper, limit exceeded, :2.
            if ((combinableVifValue & ~15) == 80)
            {
                var upperLower = (combinableVifValue & 0x08) == 0x08;
                var lastFirst = (combinableVifValue & 0x4) == 0x4;
                var number = combinableVifValue & 0x3;
                meterDataItem.Name += TranslationManager.Instance.Translate("durationOf") as string;

                if (lastFirst)
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("last")?.ToString();
                }
                else
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("first")?.ToString();
                }

                if (upperLower)
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("upper")?.ToString();
                }
                else
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("lower")?.ToString();
                }

                meterDataItem.Name += " " + TranslationManager.Instance.Translate("limitExceeds")?.ToString();
                meterDataItem.Name += " :" + number;

                return;
            }

            // Covers 0x60 to 0x67. Bit 2 chooses last or first, and the low two bits become the
            // appended number.
            if ((combinableVifValue & ~7) == 96)
            {
                var lastFirst = (combinableVifValue & 0x4) == 0x4;
                var number = combinableVifValue & 0x3;
                meterDataItem.Name += TranslationManager.Instance.Translate("durationOf") as string;

                if (lastFirst)
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("last")?.ToString();
                }
                else
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("first")?.ToString();
                }

                meterDataItem.Name += " :" + number;

                return;
            }

            // Matches 0x68 and 0x6C; bit 2 chooses upper or lower.
            if ((combinableVifValue & ~4) == 104)
            {
                var upperLower = (combinableVifValue & 0x04) == 0x04;

                meterDataItem.Name += TranslationManager.Instance.Translate("valueDuring") as string;

                if (upperLower)
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("upper")?.ToString();
                }
                else
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("lower")?.ToString();
                }

                meterDataItem.Name += " " + TranslationManager.Instance.Translate("limitExceeds")?.ToString();

                return;
            }

            if (combinableVifValue == 0x69)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("leakageValues") as string;
                return;
            }

            if (combinableVifValue == 0x6D)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("overflowValues") as string;
                return;
            }

            // Matches 0x6A, 0x6B, 0x6E and 0x6F. Bit 0 chooses end or begin, and bit 2 last or
            // first.
            if ((combinableVifValue & ~5) == 106)
            {
                meterDataItem.Name += TranslationManager.Instance.Translate("dateOf") as string;

                var endBegin = (combinableVifValue & 0x1) == 0x1;
                var lastFirst = (combinableVifValue & 0x4) == 0x4;

                if (endBegin)
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("end")?.ToString();
                }
                else
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("begin")?.ToString();
                }

                if (lastFirst)
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("last")?.ToString();
                }
                else
                {
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("first")?.ToString();
                }

                return;
            }

            // Every value up to 119 that no test above caught ends here, and 0x70 to 0x77 use the
            // low three bits as exponent minus 6. Example: 0x75 gives multiplier −1. The
            // multiplier replaces the one the VIF set rather than adding to it.
            if (combinableVifValue <= 119)
            {
                var exponent = combinableVifValue & 0x7;
                meterDataItem.Name += " " + TranslationManager.Instance.Translate("muliplicationCorrectionFactor")?.ToString();
                meterDataItem.ValueMultiplier = exponent - 6;
                return;
            }

            // Codes 0x78 to 0x7B use the low two bits minus 3. Example: 0x7A gives −1.
            if (combinableVifValue <= 123)
            {
                var exponent = combinableVifValue & 0x3;
                meterDataItem.Name += " " + TranslationManager.Instance.Translate("additiveCorrectionConstant")?.ToString();
                meterDataItem.ValueMultiplier = exponent - 3;
                return;
            }

            if (combinableVifValue <= 124)
            {
                meterDataItem.Name += " " + TranslationManager.Instance.Translate("reserved")?.ToString();
                return;
            }

            if (combinableVifValue <= 125)
            {
                meterDataItem.Name += " " + TranslationManager.Instance.Translate("multiplicationCorrectionFactorForValue")?.ToString();
                meterDataItem.ValueMultiplier = 3;
                return;
            }

            // Codes 126 and 127 hand the same head byte to the EMU table. There, 0x7F adds a name
            // only when the name is still empty, and a set bit 7 makes that method consume further
            // bytes.
            if (combinableVifValue <= 127)
            {
                ParseEmuSpecificVife(telegram, meterDataItem);
            }
        }

        /// <summary>
        /// Parses the emu specific vife.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        /// <param name="meterDataItem">The meter data item.</param>
        private static void ParseEmuSpecificVife(List<byte> telegram, MeterDataItem meterDataItem)
        {
            // Appends one label per VIFE and recurses while bit 7 is set. Each recursion removes
            // the current byte and reads the next, so on return the head is the last VIFE of the
            // chain, the one without bit 7. Example: 0x81 then 0x31 appends the L1 text and then
            // the voltage text, and leaves 0x31 at the head.
            var vife = telegram.First();
            var vifeWithoutExt = vife & 0x7F;

            if (meterDataItem.Name.Length > 0 && meterDataItem.Name.Last() != ' ')
            {
                meterDataItem.Name += " ";
            }

            switch (vifeWithoutExt)
            {
                case 0x01:
                    meterDataItem.Name += TranslationManager.Instance.Translate("phaseL1") as string;
                    break;

                case 0x02:
                    meterDataItem.Name += TranslationManager.Instance.Translate("phaseL2") as string;
                    break;

                case 0x03:
                    meterDataItem.Name += TranslationManager.Instance.Translate("phaseL3") as string;
                    break;
                // Codes 5 to 7 replace the whole name instead of appending, so earlier VIF text is
                // lost and the phase-to-phase label stands alone; a later recursion still appends
                // to it.
                case 0x05:
                    meterDataItem.Name = TranslationManager.Instance.Translate("phaseToPhaseVoltage") as string;
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("phaseL1L2")?.ToString();
                    break;
                case 0x06:
                    meterDataItem.Name = TranslationManager.Instance.Translate("phaseToPhaseVoltage") as string;
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("phaseL2L3")?.ToString();
                    break;
                case 0x07:
                    meterDataItem.Name = TranslationManager.Instance.Translate("phaseToPhaseVoltage") as string;
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("phaseL3L1")?.ToString();
                    break;
                case 0x0B:
                    meterDataItem.Name += TranslationManager.Instance.Translate("parameterSet") as string;
                    break;

                case 0x12:
                    meterDataItem.Name += TranslationManager.Instance.Translate("trafoRatio") as string;
                    break;

                case 0x13:
                    meterDataItem.Name += TranslationManager.Instance.Translate("activeTariff") as string;
                    break;

                case 0x14:
                    meterDataItem.Name += TranslationManager.Instance.Translate("resetMinMaxValues") as string;
                    break;

                case 0x30:
                    meterDataItem.Name += TranslationManager.Instance.Translate("activePower") as string;
                    break;

                case 0x31:
                    meterDataItem.Name += TranslationManager.Instance.Translate("voltage") as string;
                    break;

                case 0x32:
                    meterDataItem.Name += TranslationManager.Instance.Translate("current") as string;
                    break;

                // Net frequency fixes the unit to Hz and the multiplier to −1, so a raw 500 reads
                // as 50.0 Hz.
                case 0x52:
                    meterDataItem.Name += TranslationManager.Instance.Translate("netFrequency") as string;
                    meterDataItem.UnitName = "Hz";
                    meterDataItem.ValueMultiplier = -1;
                    break;

                case 0x53:
                    meterDataItem.Name += TranslationManager.Instance.Translate("writeParameter") as string;
                    break;

                case 0x54:
                    meterDataItem.Name += TranslationManager.Instance.Translate("activePower") as string;
                    meterDataItem.Name += " " + TranslationManager.Instance.Translate("threshold")?.ToString();
                    break;

                // Form factor uses multiplier −2, that is two decimal places.
                case 0x61:
                    meterDataItem.Name += TranslationManager.Instance.Translate("formFactor") as string;
                    meterDataItem.ValueMultiplier = -2;
                    break;

                case 0x7F:
                    if (meterDataItem.Name.Length == 0)
                    {
                        meterDataItem.Name += TranslationManager.Instance.Translate("manufacturerSpecific") as string;
                    }
                    break;

                default:
                    meterDataItem.Name += TranslationManager.Instance.Translate("manufacturerSpecific") as string;
                    break;
            }
            if ((vife & 0x80) == 0x80)
            {
                telegram.RemoveAt(0);
                ParseEmuSpecificVife(telegram, meterDataItem);
            }
        }

        /// <summary>
        /// Parses the second extended vif code.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        /// <param name="meterDataItem">The meter data item.</param>
        private static void ParseSecondExtendedVifCode(List<byte> telegram, MeterDataItem meterDataItem)
        {
            // Handles the code after 0xFD, tested on its low seven bits in ascending ranges as in
            // ParseVif. Entries that set no unit leave UnitName as it was, and codes above 117
            // leave the item unchanged.
            var usedVif = telegram.ElementAt(0) & 0x7F;
            if (usedVif <= 3)
            {
                // Credit codes 0 to 7 take a two-bit exponent minus 3. Example: code 5 is debit of
                // credits with multiplier −2.
                var exponent = usedVif & 0x3;
                meterDataItem.Name = TranslationManager.Instance.Translate("numberOfCredits") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if (usedVif <= 7)
            {
                var exponent = usedVif & 0x3;
                meterDataItem.Name = TranslationManager.Instance.Translate("debitOfCredits") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if (usedVif <= 8)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("accessNumber") as string;
            }
            else if (usedVif <= 9)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("deviceType") as string;
            }
            else if (usedVif <= 10)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("Manufacturer") as string;
            }
            else if (usedVif <= 11)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("parameterSetIdentification") as string;
            }
            else if (usedVif <= 12)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("modelVersion") as string;
            }
            else if (usedVif <= 13)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("hardwareVersion") as string;
            }
            else if (usedVif <= 14)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("firmwareVersion") as string;
            }
            else if (usedVif <= 15)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("otherSoftwareVersion") as string;
            }
            else if (usedVif <= 16)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("customerLocation") as string;
            }
            else if (usedVif <= 17)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("customerNumber") as string;
            }
            else if (usedVif <= 18)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("accessCodeUser") as string;
            }
            else if (usedVif <= 19)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("accessCodeOperator") as string;
            }
            else if (usedVif <= 20)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("accessCodeSystemOperator") as string;
            }
            else if (usedVif <= 21)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("accessCodeDeveloper") as string;
            }
            else if (usedVif <= 22)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("password") as string;
            }
            else if (usedVif <= 23)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("errorFlags") as string;
            }
            else if (usedVif <= 24)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("errorMask") as string;
            }
            else if (usedVif <= 25)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
            }
            else if (usedVif <= 26)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("digitalOutput") as string;
            }
            else if (usedVif <= 27)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("digitalInput") as string;
            }
            else if (usedVif <= 28)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("Baudrate") as string;
            }
            else if (usedVif <= 29)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("responseDelayTime") as string;
            }
            else if (usedVif <= 30)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("retry") as string;
            }
            else if (usedVif <= 31)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("remoteControl") as string;
            }
            else if (usedVif <= 32)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("firstStorage") as string;
            }
            else if (usedVif <= 33)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("lastStorage") as string;
            }
            else if (usedVif <= 34)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("sizeOfStorageBlock") as string;
            }
            else if (usedVif <= 35)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
            }
            else if (usedVif <= 39)
            {
                // Codes 36 to 39 give a time-scaled storage interval through ParseTimeVife; codes
                // 40 and 41 fix the unit to months and years.
                var exponent = usedVif & 0x3;
                meterDataItem.Name = TranslationManager.Instance.Translate("storageInterval") as string;
                ParseTimeVife((byte)exponent, meterDataItem);
            }
            else if (usedVif <= 40)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("storageInterval") as string;
                meterDataItem.UnitName = TranslationManager.Instance.Translate("months") as string;
            }
            else if (usedVif <= 41)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("storageInterval") as string;
                meterDataItem.UnitName = TranslationManager.Instance.Translate("years") as string;
            }
            else if (usedVif <= 42)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
            }
            else if (usedVif <= 47)
            {
                var exponent = usedVif & 0x3;
                meterDataItem.Name = TranslationManager.Instance.Translate("durationSinceLastReadout") as string;
                ParseTimeVife((byte)exponent, meterDataItem);
            }
            else if (usedVif <= 48)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("startOfTariff") as string;
            }
            else if (usedVif <= 51)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("durationOfTariff") as string;
            }
            else if (usedVif <= 55)
            {
                var exponent = usedVif & 0x3;
                meterDataItem.Name = TranslationManager.Instance.Translate("periodOfTariff") as string;
                ParseTimeVife((byte)exponent, meterDataItem);
            }
            else if (usedVif <= 56)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("periodOfTariff") as string;
                meterDataItem.UnitName = TranslationManager.Instance.Translate("months") as string;
            }
            else if (usedVif <= 57)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("periodOfTariff") as string;
                meterDataItem.UnitName = TranslationManager.Instance.Translate("years") as string;
            }
            else if (usedVif <= 58)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("dimensionlessNoVif") as string;
            }
            else if (usedVif <= 63)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
            }
            else if (usedVif <= 79)
            {
                // Voltage spans 16 codes, so the exponent uses four bits. Example: 0x48 (72) has
                // exponent 8 and multiplier −1, that is 0.1 V steps. Current below uses an offset
                // of 12, so 0x59 gives −3, milliamperes.
                var exponent = usedVif & 0xF;
                meterDataItem.Name = TranslationManager.Instance.Translate("voltage") as string;
                meterDataItem.UnitName = "V";
                meterDataItem.ValueMultiplier = exponent - 9;
            }
            else if (usedVif <= 95)
            {
                var exponent = usedVif & 0xF;
                meterDataItem.Name = TranslationManager.Instance.Translate("current") as string;
                meterDataItem.UnitName = "A";
                meterDataItem.ValueMultiplier = exponent - 12;
            }
            else if (usedVif <= 96)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("resetCounter") as string;
            }
            else if (usedVif <= 97)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("cumulationCounter") as string;
            }
            else if (usedVif <= 98)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("controlSignal") as string;
            }
            else if (usedVif <= 99)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("dayOfWeek") as string;
            }
            else if (usedVif <= 100)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("weekNumber") as string;
            }
            else if (usedVif <= 101)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("timePointOfDayChange") as string;
            }
            else if (usedVif <= 102)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("stateOfParameterActivation") as string;
            }
            else if (usedVif <= 103)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("specialSupplierInformation") as string;
            }
            else if (usedVif <= 107)
            {
                // Duration since last cumulation and battery operating time use the coarser
                // hours-to-years scale of ParseTimeVifeTypeC.
                var exponent = usedVif & 0x3;
                meterDataItem.Name = TranslationManager.Instance.Translate("DurtionSinceLastCumulation") as string;
                ParseTimeVifeTypeC((byte)exponent, meterDataItem);
            }
            else if (usedVif <= 111
                 )
            {
                var exponent = usedVif & 0x3;
                meterDataItem.Name = TranslationManager.Instance.Translate("operatingTimeBattery") as string;
                ParseTimeVifeTypeC((byte)exponent, meterDataItem);
            }
            else if (usedVif <= 112)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("dateTimeOfBatteryChange") as string;
            }
            else if (usedVif <= 113)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
            }
            else if (usedVif <= 114)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("dayLightSaving") as string;
            }
            else if (usedVif <= 115)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("listeningWindowManagement") as string;
            }
            else if (usedVif <= 116)
            {
                // Remaining battery life has a fixed unit of days.
                meterDataItem.Name = TranslationManager.Instance.Translate("remainingBatteryLifeTime") as string;
                meterDataItem.UnitName = TranslationManager.Instance.Translate("days") as string;
            }
            else if (usedVif <= 117)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("timesTheMeterWasStopped") as string;
            }
        }

        #region Manufactueres

        private static void HandleManufactuererSpecificStuff(MeterDataItem meterDataItem, string manufacturer)
        {
            // Applies only to the marks EMU, BZR, ECS and END; items from any other manufacturer
            // pass through unchanged. All matching is done on translated text, so it depends on
            // the activeEnergy and activePower translations being the start of the item name as
            // ParseVif set it.
            if (manufacturer.Equals("EMU") || manufacturer.Equals("BZR") || manufacturer.Equals("ECS") || manufacturer.Equals("END"))
            {
                // Device-unit bit 0 with no tariff bits moves the value into tariff 4. Example:
                // DIF 0x84 with DIFE 0x40 gives device unit 1 and tariff 0, so Tariff becomes 4.
                var hasBitOneInDeficeUnitFlag = (meterDataItem.DeficeUnit & 0x1) == 0x1;
                if (hasBitOneInDeficeUnitFlag && meterDataItem.Tariff == 0)
                {
                    // according to the manufacturer documentation these values
                    // belong to the fourth tariff
                    meterDataItem.Tariff = 4;
                }

                // The whole device-unit value, not a single bit, selects the quantity: 2 turns
                // active energy or power into reactive, and 3 into apparent. Example: a second
                // DIFE with bit 6 set adds 1 << 1 = 2.
                switch (meterDataItem.DeficeUnit)
                {
                    case 0x2:
                        // reactive power or energy
                        if (meterDataItem.Name.StartsWith(TranslationManager.Instance.Translate("activeEnergy") as string))
                        {
                            // Replace swaps every occurrence of the active-energy text, and the
                            // unit changes to varh only inside this branch.
                            meterDataItem.Name = meterDataItem.Name.Replace(TranslationManager.Instance.Translate("activeEnergy") as string, TranslationManager.Instance.Translate("reactiveEnergy") as string);
                            meterDataItem.UnitName = "varh";
                        }
                        if (meterDataItem.Name.StartsWith(TranslationManager.Instance.Translate("activePower") as string))
                        {
                            meterDataItem.Name = meterDataItem.Name.Replace(TranslationManager.Instance.Translate("activePower") as string, TranslationManager.Instance.Translate("reactivePower") as string);
                            meterDataItem.UnitName = "var";
                        }
                        break;

                    case 0x3:
                        // apparent power or energy
                        if (meterDataItem.Name.StartsWith(TranslationManager.Instance.Translate("activeEnergy") as string))
                        {
                            meterDataItem.Name = meterDataItem.Name.Replace(TranslationManager.Instance.Translate("activeEnergy") as string, TranslationManager.Instance.Translate("apparentEnergy") as string);
                            meterDataItem.UnitName = "VAh";
                        }
                        if (meterDataItem.Name.StartsWith(TranslationManager.Instance.Translate("activePower") as string))
                        {
                            meterDataItem.Name = meterDataItem.Name.Replace(TranslationManager.Instance.Translate("activePower") as string, TranslationManager.Instance.Translate("apparentPower") as string);
                            meterDataItem.UnitName = "VA";
                            // set the tariff to 0 because this is a momentary value
                            meterDataItem.Tariff = 0;
                        }
                        break;
                }
                // An active-energy name then gets export or import from the sign of its value, and
                // a reactive-energy name gets capacitive or inductive. A name relabelled to
                // reactive above no longer matches the active-energy test, and items without a
                // value are skipped.
                if (meterDataItem.Name.StartsWith(TranslationManager.Instance.Translate("activeEnergy") as string) && meterDataItem.MBusValue != null)
                {
                    if (meterDataItem.MBusValue.GetValueAsInt(meterDataItem.ValueMultiplier) < 0)
                    {
                        meterDataItem.Name = meterDataItem.Name.Replace(TranslationManager.Instance.Translate("activeEnergy") as string, (TranslationManager.Instance.Translate("activeEnergy") as string) + " " + TranslationManager.Instance.Translate("export")?.ToString());
                    }
                    else
                    {
                        meterDataItem.Name = meterDataItem.Name.Replace(TranslationManager.Instance.Translate("activeEnergy") as string, (TranslationManager.Instance.Translate("activeEnergy") as string) + " " + TranslationManager.Instance.Translate("import")?.ToString());
                    }
                }
                if (meterDataItem.Name.StartsWith(TranslationManager.Instance.Translate("reactiveEnergy") as string) && meterDataItem.MBusValue != null)
                {
                    if (meterDataItem.MBusValue.GetValueAsInt(meterDataItem.ValueMultiplier) < 0)
                    {
                        meterDataItem.Name = meterDataItem.Name.Replace(TranslationManager.Instance.Translate("reactiveEnergy") as string, (TranslationManager.Instance.Translate("reactiveEnergy") as string) + " " + TranslationManager.Instance.Translate("capacitive")?.ToString());
                    }
                    else
                    {
                        meterDataItem.Name = meterDataItem.Name.Replace(TranslationManager.Instance.Translate("reactiveEnergy") as string, (TranslationManager.Instance.Translate("reactiveEnergy") as string) + " " + TranslationManager.Instance.Translate("inductive")?.ToString());
                    }
                }
            }
        }

        private static void ParseAlternateExtendedVifCode(List<byte> telegram, MeterDataItem meterDataItem)
        {
            // Handles the code after 0xFB, tested on its low seven bits. Most paired entries use
            // bit 0 as the exponent. Example: code 0 means 0.1 MWh steps and code 1 whole MWh,
            // while code 16 gives m3 with multiplier 2, that is hundreds of cubic metres.
            var usedVif = telegram.ElementAt(0) & 0x7F;
            if (usedVif <= 1)
            {
                var exponent = usedVif & 1;
                meterDataItem.Name = TranslationManager.Instance.Translate("energy") as string;
                meterDataItem.UnitName = "MWh";
                meterDataItem.ValueMultiplier = exponent - 1;
            }
            else if (usedVif <= 2)
            {
                var exponent = usedVif & 1;
                meterDataItem.Name = TranslationManager.Instance.Translate("reactiveEnergy") as string;
                meterDataItem.UnitName = "KVARh";
                meterDataItem.ValueMultiplier = exponent - 1;
            }
            else if (usedVif <= 7)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 9)
            {
                var exponent = usedVif & 1;
                meterDataItem.Name = TranslationManager.Instance.Translate("energy") as string;
                meterDataItem.UnitName = "GJ";
                meterDataItem.ValueMultiplier = exponent - 1;
            }
            else if (usedVif <= 15)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 17)
            {
                var exponent = usedVif & 1;
                meterDataItem.Name = TranslationManager.Instance.Translate("volume") as string;
                meterDataItem.UnitName = "m3";
                meterDataItem.ValueMultiplier = exponent + 2;
            }
            else if (usedVif <= 23)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 25)
            {
                var exponent = usedVif & 1;
                meterDataItem.Name = TranslationManager.Instance.Translate("mass") as string;
                meterDataItem.UnitName = "t";
                meterDataItem.ValueMultiplier = exponent + 2;
            }
            else if (usedVif <= 32)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 33)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("volume") as string;
                meterDataItem.UnitName = "feet^3";
                meterDataItem.ValueMultiplier = -1;
            }
            else if (usedVif <= 34)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("volume") as string;
                meterDataItem.UnitName = "usgallon";
                meterDataItem.ValueMultiplier = -1;
            }
            else if (usedVif <= 35)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("volume") as string;
                meterDataItem.UnitName = "usgallon";
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 36)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("volumeFlow") as string;
                meterDataItem.UnitName = "usgallon/min";
                meterDataItem.ValueMultiplier = -3;
            }
            else if (usedVif <= 37)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("volumeFlow") as string;
                meterDataItem.UnitName = "usgallon/min";
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 38)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("volumeFlow") as string;
                meterDataItem.UnitName = "usgallon/h";
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 39)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 41)
            {
                var exponent = usedVif & 1;
                meterDataItem.Name = TranslationManager.Instance.Translate("power") as string;
                meterDataItem.UnitName = "MW";
                meterDataItem.ValueMultiplier = exponent - 1;
            }
            else if (usedVif <= 47)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 49)
            {
                var exponent = usedVif & 1;
                meterDataItem.Name = TranslationManager.Instance.Translate("power") as string;
                meterDataItem.UnitName = "GJ/h";
                meterDataItem.ValueMultiplier = exponent - 1;
            }
            else if (usedVif <= 87)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 91)
            {
                var exponent = usedVif & 3;
                meterDataItem.Name = TranslationManager.Instance.Translate("flowTemperature") as string;
                meterDataItem.UnitName = "°F";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if (usedVif <= 95)
            {
                var exponent = usedVif & 3;
                meterDataItem.Name = TranslationManager.Instance.Translate("returnTemperature") as string;
                meterDataItem.UnitName = "°F";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if (usedVif <= 99)
            {
                var exponent = usedVif & 3;
                meterDataItem.Name = TranslationManager.Instance.Translate("temperaturDifference") as string;
                meterDataItem.UnitName = "°F";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if (usedVif <= 103)
            {
                var exponent = usedVif & 3;
                meterDataItem.Name = TranslationManager.Instance.Translate("externalTemperature") as string;
                meterDataItem.UnitName = "°F";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if (usedVif <= 111)
            {
                meterDataItem.Name = TranslationManager.Instance.Translate("reserved") as string;
                meterDataItem.UnitName = string.Empty;
                meterDataItem.ValueMultiplier = 0;
            }
            else if (usedVif <= 115)
            {
                var exponent = usedVif & 3;
                meterDataItem.Name = TranslationManager.Instance.Translate("coldWarmTemperatureLimit") as string;
                meterDataItem.UnitName = "°F";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if (usedVif <= 119)
            {
                var exponent = usedVif & 3;
                meterDataItem.Name = TranslationManager.Instance.Translate("coldWarmTemperatureLimit") as string;
                meterDataItem.UnitName = "°C";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
            else if (usedVif <= 127)
            {
                // Codes 120 to 127 use all three low bits. Example: code 123 gives W with
                // multiplier 0.
                var exponent = usedVif & 7;
                meterDataItem.Name = TranslationManager.Instance.Translate("cumCountMaxPower") as string;
                meterDataItem.UnitName = "W";
                meterDataItem.ValueMultiplier = exponent - 3;
            }
        }

        #endregion Manufactueres

        /// <summary>
        /// BCD string
        /// </summary>
        /// <param name="bcdValue">The BCD value to convert to string.</param>
        /// <returns>The converted BCD string</returns>
        private static string BcdToString(byte bcdValue)
        {
            // Turns one byte into two characters, high nibble first despite the variable names.
            // Nibbles 0 to 9 become '0' to '9' and 10 to 15 become 'A' to 'F', so bytes that are
            // not BCD still print. Example: 0x4F gives 4F.
            var bcdToReturn = string.Empty;
            var lowerPart = bcdValue >> 4;
            var highPart = bcdValue & 0xF;

            if (lowerPart >= 10)
            {
                bcdToReturn += ((char)(lowerPart - 10 + 65)).ToString();
            }
            else
            {
                bcdToReturn += ((char)(lowerPart + 48)).ToString();
            }

            if (highPart >= 10)
            {
                bcdToReturn += ((char)(highPart - 10 + 65)).ToString();
            }
            else
            {
                bcdToReturn += ((char)(highPart + 48)).ToString();
            }

            return bcdToReturn;
        }

        /// <summary>
        /// Get Status as Text
        /// </summary>
        /// <param name="statusByte">The status byte to convert to status text.</param>
        /// <returns>The status byte as status text.</returns>
        private static string GetStatusByteText(byte statusByte)
        {
            var statusTelegram = string.Empty;

            // The low two bits set the base text. Each flag test below overwrites rather than
            // appends, so the highest set flag decides the result. Example: 0x14 first becomes
            // power low and then temporary error.
            switch (statusByte & 0x03)
            {
                case 0x00:
                    statusTelegram = TranslationManager.Instance.Translate("noError") as string;
                    break;
                case 0x01:
                    statusTelegram = TranslationManager.Instance.Translate("applicationBusy") as string;
                    break;
                case 0x02:
                    statusTelegram = TranslationManager.Instance.Translate("anyApplicationError") as string;
                    break;

                case 0x03:
                    statusTelegram = TranslationManager.Instance.Translate("reserved") as string;
                    break;
            }

            // power low flag
            if ((statusByte & 0x04) == 0x04)
            {
                statusTelegram = TranslationManager.Instance.Translate("powerLow") as string;
            }
            // Permanent error flag
            if ((statusByte & 0x08) == 0x08)
            {
                statusTelegram = TranslationManager.Instance.Translate("permanentError") as string;
            }
            // Temporary error flag
            if ((statusByte & 0x10) == 0x10)
            {
                statusTelegram = TranslationManager.Instance.Translate("temporaryError") as string;
            }
            // manufacturer specific
            if ((statusByte & 0x20) == 0x20)
            {
                statusTelegram = TranslationManager.Instance.Translate("manufacturerError") as string;
            }
            // manufacturer specific
            if ((statusByte & 0x40) == 0x40)
            {
                statusTelegram = TranslationManager.Instance.Translate("manufacturerError") as string;
            }
            // manufacturer specific
            if ((statusByte & 0x80) == 0x80)
            {
                statusTelegram = TranslationManager.Instance.Translate("manufacturerError") as string;
            }
            return statusTelegram;
        }
        /// <summary>
        /// Reads the status.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        /// <param name="postionToRead">The postion to read.</param>
        private static MeterDataItem ReadStatus(ICollection<byte> telegram,int postionToRead, MBusReadoutHeader mBusHeader)
        {
            // The raw byte goes into the header and only the translated text into the item, so the
            // numeric flags stay available through mBusHeader.Status.
            byte statusByte = telegram.ElementAt(postionToRead);
            var statusItem = new MeterDataItem();
            statusItem.Name = TranslationManager.Instance.Translate("status") as string;
            statusItem.MBusValue = new MBusStringValue(GetStatusByteText(statusByte));

            mBusHeader.Status = statusByte;
            
            return statusItem;
        }

        private static MeterDataItem ReadAccessCounter(ICollection<byte> telegram, int postionToRead, MBusReadoutHeader mBusHeader)
        {
            // Like the other Read helpers, this reads one byte at the given index, returns a
            // display item and copies the raw value into the header.
            byte accessCounter = telegram.ElementAt(postionToRead);
            var accessCountItem = new MeterDataItem();
            accessCountItem.Name = TranslationManager.Instance.Translate("accessCounter") as string;
            accessCountItem.MBusValue = new MBusIntegerValue(accessCounter);

            mBusHeader.AccessCounter = accessCounter;

            return accessCountItem;
        }
        private static MeterDataItem ReadMedium(ICollection<byte> telegram, int postionToRead, MBusReadoutHeader mBusHeader)
        {
            // The header keeps the raw medium byte because ParseVif compares it with 0x2 when
            // naming energy and power.
            byte mediumByte = telegram.ElementAt(postionToRead);
            var mediumItem = new MeterDataItem();
            mediumItem.Name = TranslationManager.Instance.Translate("Medium") as string;
            mediumItem.MBusValue = new MBusStringValue(MBusMedium.GetMedium(mediumByte).Name);

            mBusHeader.Medium = mediumByte;

            return mediumItem;
        }
        private static MeterDataItem ReadVersion(ICollection<byte> telegram, int postionToRead, MBusReadoutHeader mBusHeader)
        {
            byte versionByte = telegram.ElementAt(postionToRead);
            var versionItem = new MeterDataItem();
            versionItem.Name = TranslationManager.Instance.Translate("version") as string;
            versionItem.MBusValue = new MBusIntegerValue(versionByte);

            mBusHeader.Version = versionByte;

            return versionItem;
        }
        private static MeterDataItem ReadPrimaryAddress(ICollection<byte> telegram, int postionToRead, MBusReadoutHeader mBusHeader)
        {
            // ReadApplicationErrors reads this value back through GetValueAsInt to test for 253.
            byte primaryAdd = telegram.ElementAt(postionToRead);
            var paItem = new MeterDataItem();
            paItem.Name = TranslationManager.Instance.Translate("PrimaryAddress") as string;
            paItem.MBusValue = new MBusIntegerValue(primaryAdd);

            mBusHeader.PrimaryAddress = primaryAdd;
            return paItem;
        }
        private static MeterDataItem ReadSecondaryAddress(ICollection<byte> telegram, int postionToRead, MBusReadoutHeader mBusHeader)
        {
            // The four bytes are little-endian, so they are read from the highest index down to
            // print the most significant digits first. Example: bytes 78 56 34 12 give 12345678.
            string secondaryAddress = BcdToString(telegram.ElementAt(postionToRead + 3));
            secondaryAddress += BcdToString(telegram.ElementAt(postionToRead + 2));
            secondaryAddress += BcdToString(telegram.ElementAt(postionToRead + 1));
            secondaryAddress += BcdToString(telegram.ElementAt(postionToRead));
            var saItem = new MeterDataItem();
            saItem.Name = TranslationManager.Instance.Translate("SecondaryAddress") as string;
            saItem.MBusValue = new MBusStringValue(secondaryAddress);
            mBusHeader.SecondaryAddress = secondaryAddress;

            return saItem;
        }
        private static MeterDataItem ReadManufacturerMark(ICollection<byte> telegram, int postionToRead, MBusReadoutHeader mBusHeader)
        {
            string group = string.Empty;
            var mfItem = new MeterDataItem();
            // The two bytes form a little-endian 16-bit number holding three 5-bit letters, each
            // offset by 64 so that 1 maps to 'A'. Example: EMU is 5 × 1024 + 13 × 32 + 21 = 5557 =
            // 0x15B5, sent as B5 15.
            var manuNumb = telegram.ElementAt(postionToRead) + telegram.ElementAt(postionToRead + 1) * 256;
            group = string.Concat(string.Empty, ((char)((manuNumb / 1024) + 64)).ToString());
            group += ((char)((manuNumb % 1024 / 32) + 64)).ToString();
            group += ((char)((manuNumb % 1024 % 32) + 64)).ToString();
            mfItem.Name = TranslationManager.Instance.Translate("Manufacturer") as string;
            mfItem.MBusValue = new MBusStringValue(group);
            // ParseVif and HandleManufactuererSpecificStuff compare against this header copy, so
            // its exact three-letter form matters.
            mBusHeader.ManufacturerMark = group;
            return mfItem;
        }

        private static void ReadSignature(MBusReadoutHeader mBusHeader, byte signature1, byte signature2)
        {
            // The first byte is kept as the encrypted-byte count. The second is cast to
            // SignatureType, and any value outside the five named cases becomes
            // SignatureEncryptedOthers. Only SignatureUnencrypted lets ReadDataWith12ByteHeader
            // decode records.
            mBusHeader.NumberOfEncrytpedBytes = signature1;
            switch ((SignatureType)signature2)
            {
                case SignatureType.SignatureUnencrypted:
                    mBusHeader.SignatureType = SignatureType.SignatureUnencrypted;
                    break;

                case SignatureType.SignatureEncryptedDesMode2:
                    mBusHeader.SignatureType = SignatureType.SignatureEncryptedDesMode2;
                    break;

                case SignatureType.SignatureEncryptedDesMode3:
                    mBusHeader.SignatureType = SignatureType.SignatureEncryptedDesMode3;
                    break;

                case SignatureType.SignatureEncryptedAesMode4:
                    mBusHeader.SignatureType = SignatureType.SignatureEncryptedAesMode4;
                    break;

                case SignatureType.SignatureEncryptedAesMode5:
                    mBusHeader.SignatureType = SignatureType.SignatureEncryptedAesMode5;
                    break;

                default:
                    mBusHeader.SignatureType = SignatureType.SignatureEncryptedOthers;
                    break;

            }
        }

        /// <summary>
        /// Handle special durther behaviour for manufacturers
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        /// <param name="meterItem">The meter item.</param>
        /// <param name="manufacturerMark">The manufacturer mark.</param>
        private static void HandleManufacturerSpecificSpecialFunctions(List<byte> telegram, MeterDataItem meterItem, string manufacturerMark)
        {
            // KAM gets at most 16 bytes as one array item and always leaves at least the last two
            // bytes; other manufacturers get everything except the last two. Example: with 30
            // bytes left, KAM takes 16 and leaves 14, while others take 28 and leave 2, which ends
            // the record loop in ReadDataWith12ByteHeader.
            if (manufacturerMark.Equals("KAM"))
            {
                var endPosition = 16;
                if (telegram.Count - 2 < endPosition)
                {
                    endPosition = telegram.Count - 2;
                }
                // GetRange copies the bytes into the value before RemoveRange drops them from the
                // working list.
                meterItem.MBusValue = new MBusDataArrayValue(telegram.GetRange(0, endPosition));
                telegram.RemoveRange(0, endPosition);
                meterItem.UnitName = string.Empty;
                meterItem.Name = TranslationManager.Instance.Translate("manufacturerSpecific") as string;
            }
            else
            {
                var endPosition = telegram.Count - 2;

                meterItem.UnitName = string.Empty;
                meterItem.Name = TranslationManager.Instance.Translate("manufacturerSpecific") as string;
                meterItem.MBusValue = new MBusDataArrayValue(telegram.GetRange(0, endPosition));
                telegram.RemoveRange(0, endPosition);
            }
        }
    }
}
