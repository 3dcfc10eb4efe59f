/*
 * Decodes M-Bus data at several levels: whole readout answers through ReadoutTelegram, frame
 * checks through CheckIncommingTelegram, single records through GetValueFromMBusTelegram, record
 * serialization with type F dates, and CSV export of readouts and datalogger entries. Answers are
 * built with the TestSetup helpers and MBusHelper.ConvertToDateTimeTypeF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvraLix.Containers;
using EvraLix.M_BUS;
using EvraLix.Telegrams.ShortTelegrams;
using Xunit;

namespace EvraLix.Tests
{
    public class TelegramDecodingTests
    {
        /// <summary>
        /// Read as the little-endian word 0x0443, the M-Bus manufacturer code splits into the 5-bit
        /// letters 1, 2, 3, which is the "ABC" expected below.
        /// </summary>
        private static readonly byte[] ManufacturerAbc = { 0x43, 0x04 };
        private static readonly DateTime ReadingTime = new DateTime(2024, 5, 17, 13, 45, 0);

        private static List<byte> EnergyAndDateAnswer()
        {
            // 04 03 carries 0x00003039 least significant byte first, which is 12345 Wh; 04 6D is
            // followed by the type F date of ReadingTime.
            var records = new List<byte> { 0x04, 0x03, 0x39, 0x30, 0x00, 0x00, 0x04, 0x6D };
            MBusHelper.ConvertToDateTimeTypeF(ReadingTime, records);
            return TestSetup.ReadoutAnswer(ManufacturerAbc, 0x01, 0x02, records.ToArray());
        }

        private static ReadoutMeter Readout(List<byte> answer)
        {
            var list = new List<ReadoutMeter>();
            new ReadoutTelegram(list).HandleAnswer(answer);
            return list.Single();
        }

        [Fact]
        public void ReadoutAnswerIsDecodedIntoTheList()
        {
            var list = new List<ReadoutMeter>();
            var telegram = new ReadoutTelegram(list) { ActiveMeter = new Meter() };

            // Neither an acknowledge byte nor an empty answer adds a readout to the list.
            telegram.HandleAnswer(new List<byte> { MBusConstants.MBusAck });
            telegram.HandleAnswer(new List<byte>());
            Assert.Empty(list);

            telegram.HandleAnswer(EnergyAndDateAnswer());

            ReadoutMeter readout = list.Single();
            Assert.Same(telegram.ActiveMeter, readout.Meter);
            Assert.Equal("12345678", readout.MBusHeader.SecondaryAddress);
            Assert.Equal("ABC", readout.MBusHeader.ManufacturerMark);
            Assert.Equal(5, readout.MBusHeader.PrimaryAddress);
            List<MeterDataItem> items = readout.MeterData.Single().MeterDataItems.ToList();
            // The two records are decoded as items 7 and 8, after seven items ahead of them.
            Assert.Equal(9, items.Count);
            Assert.Equal("Active energy", items[7].NameText);
            Assert.Equal("12345 Wh", items[7].ValueText);
            Assert.Equal("Date and time", items[8].Name);
            // The date is compared with DateTime.ToString in the current culture.
            Assert.Equal(ReadingTime.ToString(), items[8].Value);
        }

        [Fact]
        public void IncomingTelegramStates()
        {
            List<byte> longFrame = TestSetup.LongFrame(0x08, 0x05, 0x72);
            Assert.Equal(MBusTelegramState.TelegramIsLongTelegram, MBusHelper.CheckIncommingTelegram(longFrame));
            // Six bytes of a long frame, or no bytes at all, count as too short and not as wrong.
            Assert.Equal(MBusTelegramState.TelegramTooShort, MBusHelper.CheckIncommingTelegram(longFrame.Take(6).ToList()));
            Assert.Equal(MBusTelegramState.TelegramTooShort, MBusHelper.CheckIncommingTelegram(new List<byte>()));
            // Inverting byte 7 leaves the frame's layout intact but breaks its checksum.
            longFrame[7] ^= 0xFF;
            Assert.Equal(MBusTelegramState.TelegramIsCrcWrong, MBusHelper.CheckIncommingTelegram(longFrame));
            // The two length bytes, 03 and 04, disagree, so this frame counts as wrong and not as
            // a checksum error; a start byte of 0x42 is wrong as well.
            Assert.Equal(MBusTelegramState.TelegramWrong, MBusHelper.CheckIncommingTelegram(new List<byte> { 0x68, 0x03, 0x04, 0x68, 0x08, 0x05, 0x72, 0x7F, 0x16 }));
            Assert.Equal(MBusTelegramState.TelegramWrong, MBusHelper.CheckIncommingTelegram(new List<byte> { 0x42, 0x00 }));

            Assert.Equal(MBusTelegramState.TelegramIsAck, MBusHelper.CheckIncommingTelegram(new List<byte> { 0xE5 }));
            // the short frame's checksum is C + A
            Assert.Equal(MBusTelegramState.TelegramIsShortTelegram, MBusHelper.CheckIncommingTelegram(new List<byte> { 0x10, 0x5B, 0x01, 0x5C, 0x16 }));
            // 0x5B + 0x01 = 0x5C, so 0x5B fails the checksum, while a bad stop byte 0x17 makes the
            // frame wrong instead.
            Assert.Equal(MBusTelegramState.TelegramIsCrcWrong, MBusHelper.CheckIncommingTelegram(new List<byte> { 0x10, 0x5B, 0x01, 0x5B, 0x16 }));
            Assert.Equal(MBusTelegramState.TelegramWrong, MBusHelper.CheckIncommingTelegram(new List<byte> { 0x10, 0x5B, 0x01, 0x5C, 0x17 }));
            Assert.Equal(MBusTelegramState.TelegramTooShort, MBusHelper.CheckIncommingTelegram(new List<byte> { 0x10, 0x5B }));
            // The checksum is computed from the frame's C and A bytes, giving 0x5C.
            Assert.Equal(0x5C, MBusHelper.CalculateChecksumForIncommingTelegram(new List<byte> { 0x10, 0x5B, 0x01, 0x5C, 0x16 }));
        }

        /// <summary>
        /// Appends a checksum and stop byte as the frame tail; exactly these two bytes must remain,
        /// so the decoder took all of the record's bytes and no more.
        /// </summary>
        private static MeterDataItem DecodeRecord(params byte[] record)
        {
            var header = new MBusReadoutHeader { ManufacturerMark = "ABC", Medium = 0x04 };
            var item = new MeterDataItem();
            var telegram = record.ToList();
            telegram.AddRange(new byte[] { 0x00, 0x16 });
            MBusHelper.GetValueFromMBusTelegram(telegram, item, header);
            Assert.Equal(2, telegram.Count);
            return item;
        }

        [Fact]
        public void VifAndVifeCodes()
        {
            // combinable VIFE codes
            Assert.Equal("Energy upper limit exceed", DecodeRecord(0x01, 0x83, 0x49, 0x07).Name);
            // DIF 0x02 holds two data bytes, D2 04 least significant first, which is 0x04D2 =
            // 1234.
            MeterDataItem duration = DecodeRecord(0x02, 0x83, 0x60, 0xD2, 0x04);
            Assert.Equal("Energy duration of first :0", duration.Name);
            Assert.Equal("1234", duration.Value);
            Assert.Equal("Energy value during upper limit exceed", DecodeRecord(0x01, 0x83, 0x6C, 0x07).Name);
            Assert.Equal("Energy date of begin first", DecodeRecord(0x01, 0x83, 0x6A, 0x07).Name);
            Assert.Equal("Temperature difference forward flow", DecodeRecord(0x02, 0xE1, 0x3B, 0x10, 0x00).Name);

            // primary and extended VIF codes
            MeterDataItem externalTemperature = DecodeRecord(0x02, 0xFB, 0x64, 0x10, 0x00);
            Assert.Equal("External temperature", externalTemperature.Name);
            Assert.Equal("°F", externalTemperature.UnitName);
            Assert.Equal("Manufacturer", DecodeRecord(0x01, 0xFD, 0x0A, 0x07).Name);
            Assert.Equal("Baud rate", DecodeRecord(0x01, 0xFD, 0x1C, 0x07).Name);
            Assert.Equal("Response delay time", DecodeRecord(0x01, 0xFD, 0x1D, 0x07).Name);
            Assert.Equal("Retry", DecodeRecord(0x01, 0xFD, 0x1E, 0x07).Name);
            Assert.Equal("Remote control", DecodeRecord(0x01, 0xFD, 0x1F, 0x07).Name);
            // The 0x26 and 0x76 codes both show the byte 0x64 as "100 hours".
            MeterDataItem operatingTime = DecodeRecord(0x01, 0x26, 0x64);
            Assert.Equal("100 hours", operatingTime.ValueText);
            Assert.Equal("100 hours", DecodeRecord(0x01, 0x76, 0x64).ValueText);
        }

        [Fact]
        public void RecordSerializationAndTypeFDate()
        {
            // VIFE2_Field is 0x00 and must not appear in the output; only DIF, VIF, VIFE1 and the
            // two data bytes are appended.
            var record = new MBusData { DIF_Field = 0x0C, VIF_Field = 0xFD, VIFE1_Field = 0x11, VIFE2_Field = 0x00 };
            record.AddDataByte(0x78);
            record.AddDataByte(0x56);
            // Serialize appends to the buffer, so the 0x51 already in it stays first.
            var buffer = new List<byte> { 0x51 };
            record.Serialize(buffer);
            Assert.Equal(new byte[] { 0x51, 0x0C, 0xFD, 0x11, 0x78, 0x56 }, buffer);

            var date = new List<byte>();
            // The seconds are zero, so the exact round-trip comparison holds.
            MBusHelper.ConvertToDateTimeTypeF(new DateTime(2031, 12, 31, 23, 59, 0), date);
            Assert.Equal(new DateTime(2031, 12, 31, 23, 59, 0), MBusHelper.ConvertSystemTimeTypeFToDateTime(date));
        }

        [Fact]
        public void ReadoutExportsAsCsv()
        {
            // A fresh folder named by a GUID keeps the CSV files of separate runs apart.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var list = new List<ReadoutMeter>();
            var telegram = new ReadoutTelegram(list) { ActiveMeter = new Meter { SecondaryAddress = "12345678" } };
            // The export folder is set before the answer arrives; the answer then writes a file
            // named after the meter's secondary address.
            telegram.ExportResultsAsCsv(folder);
            telegram.HandleAnswer(EnergyAndDateAnswer());

            // The files are read as UTF-16 text.
            string[] lines = File.ReadAllLines(Path.Combine(folder, "12345678.csv"), Encoding.Unicode);
            Assert.Equal("Name;Tariff;Value;Unit;Date and time", lines[0]);
            Assert.Equal("Active energy;0;12345;Wh;" + list.Single().MeterDataTimeText, lines[8]);
            Assert.Equal(10, lines.Length);

            string entryFile = Path.Combine(folder, "entries.csv");
            list.Single().ExportDataloggerEntry(entryFile);
            // Exporting twice to one file gives one head line and one value line for each export,
            // three lines in all.
            list.Single().ExportDataloggerEntry(entryFile);
            string[] entryLines = File.ReadAllLines(entryFile, Encoding.Unicode);
            Assert.Equal(3, entryLines.Length);
            // The head line names each column by name, tariff and unit, then the date and time
            // column, each followed by a semicolon.
            Assert.EndsWith("Active energy Tarif 0 [Wh];Date and time;", entryLines[0]);
            Assert.EndsWith(";12345;" + ReadingTime + ";", entryLines[2]);

            // two data blocks: one head line with the columns of both
            list.Single().MeterData.Add(list.Single().MeterData.Single());
            string twoBlocksFile = Path.Combine(folder, "two-blocks.csv");
            list.Single().ExportDataloggerEntry(twoBlocksFile);
            string[] twoBlocksLines = File.ReadAllLines(twoBlocksFile, Encoding.Unicode);
            // A fresh file for two blocks gets one head line and one value line, and both lines
            // must split into the same number of fields.
            Assert.Equal(2, twoBlocksLines.Length);
            Assert.Equal(twoBlocksLines[0].Split(';').Length, twoBlocksLines[1].Split(';').Length);
        }
    }
}
