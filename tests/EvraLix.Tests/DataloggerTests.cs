/*
 * Tests the datalogger read telegram in both directions: the entry-number record it sends and the
 * decoding of a meter's answer into one readout. The first test checks the serialized record,
 * which comes from the active meter's CurrentIndex or from an entered decimal address, and checks
 * that bad address text throws and leaves the stored text as it was. The second test feeds a built
 * answer through HandleAnswer and then checks the item names and the meter's index range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraLix.Containers;
using EvraLix.M_BUS;
using EvraLix.Telegrams.LongTelegrams;
using Xunit;

namespace EvraLix.Tests
{
    public class DataloggerTests
    {
        /// <summary>
        /// ExecuteAndValidate must succeed before the telegram holds its single data record; that
        /// record is then serialized into a fresh list for comparison.
        /// </summary>
        private static List<byte> Record(ReadDataloggerP2Telegram telegram)
        {
            Assert.True(telegram.ExecuteAndValidate());
            var record = new List<byte>();
            telegram.Data.Single().Serialize(record);
            return record;
        }

        [Fact]
        public void EntryRecordComesFromTheMeterOrTheEnteredAddress()
        {
            var telegram = new ReadDataloggerP2Telegram(new List<ReadoutMeter>()) { ActiveMeter = new Meter { CurrentIndex = 0x01020304 } };
            // After the two header bytes the index follows least significant byte first, so
            // 0x01020304 becomes 04 03 02 01.
            Assert.Equal(new byte[] { 0x04, 0x7F, 0x04, 0x03, 0x02, 0x01 }, Record(telegram));

            // The entered address wins over the meter's CurrentIndex, which is still 0x01020304:
            // decimal 258 is 0x0102, giving 02 01 00 00.
            telegram.DataloggerAddress = "258";
            Assert.Equal(new byte[] { 0x04, 0x7F, 0x02, 0x01, 0x00, 0x00 }, Record(telegram));

            // Both a non-digit and a nine-digit string must throw, and the property must still
            // read "258" afterwards.
            Assert.Throws<Exception>(() => telegram.DataloggerAddress = "12a");
            Assert.Throws<Exception>(() => telegram.DataloggerAddress = "123456789");
            Assert.Equal("258", telegram.DataloggerAddress);
        }

        [Fact]
        public void DataloggerEntryIsNamedAndMovesTheMetersIndex()
        {
            // The answer's records are the entry index 8, a zero status byte, and a 0x04 0x6D
            // record whose type F date is appended at the next step.
            var records = new List<byte>
            {
                0x04, 0x7F, 0x08, 0x00, 0x00, 0x00,     // entry index 8
                0x01, 0x7F, 0x00,                       // status
                0x04, 0x6D,                             // time stamp
            };
            MBusHelper.ConvertToDateTimeTypeF(new DateTime(2024, 3, 1, 12, 0, 0), records);
            // Eight 32-bit records with VIF 0x03 follow, each with its register number as the
            // value, so each one can be told apart.
            for (byte register = 1; register <= 8; register++)
            {
                records.AddRange(new byte[] { 0x04, 0x03, register, 0x00, 0x00, 0x00 });
            }
            byte[] manufacturerEmu = { 0xB5, 0x15 };
            List<byte> answer = TestSetup.ReadoutAnswer(manufacturerEmu, 25, 0x02, records.ToArray());

            // CurrentIndex starts at 9 inside the range 3 to 10; only CurrentIndex may move, and
            // it must follow the decoded entry index down to 8.
            var meter = new Meter { StartIndex = 3, EndIndex = 10, CurrentIndex = 9 };
            var list = new List<ReadoutMeter>();
            new ReadDataloggerP2Telegram(list) { ActiveMeter = meter }.HandleAnswer(answer);

            ReadoutMeter entry = list.Single();
            Assert.True(entry.IsDataloggerReadout);
            List<MeterDataItem> items = entry.MeterData.Single().MeterDataItems.ToList();
            // 18 items are seven items ahead of the records, then index, status and time stamp,
            // then the eight registers: 7 + 3 + 8.
            Assert.Equal(18, items.Count);
            Assert.Equal("Datalogger index", items[7].Name);
            Assert.Equal("Status", items[8].Name);
            Assert.Equal("No change", items[8].Value);
            Assert.Equal("Time stamp", items[9].Name);
            Assert.Equal("Active energy import", items[10].Name);
            Assert.Equal("Reactive energy export", items[17].Name);
            Assert.Equal(8, meter.CurrentIndex);
            Assert.Equal(3, meter.StartIndex);
            Assert.Equal(10, meter.EndIndex);
        }
    }
}
