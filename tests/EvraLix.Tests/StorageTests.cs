/*
 * Round-trips stored data through the serializers: user telegrams with their hex text fields,
 * meters including a damaged file and a failed write, and parameter sets that must not share
 * parameters. It also checks the default parameter sets on first run, and checks that
 * ThreadSafeObservableCollection raises its changes on the context it was created on. Stored files
 * are located with TestSetup.StoredFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvraLix.Containers;
using EvraLix.Containers.EMU;
using EvraLix.Framework;
using EvraLix.Handlers;
using EvraLix.Serialization;
using EvraLix.Telegrams;
using Xunit;

namespace EvraLix.Tests
{
    public class StorageTests
    {
        [Fact]
        public void UserTelegramIsStoredAndEditedAsHex()
        {
            var telegram = new UserTelegram { Name = "Switch outputs", TelegrammType = TelegrammTypeEnum.LongFrame };
            // The text setters parse hex: one byte for each of the C and CI fields, and spaced
            // bytes for DataText, which become the telegram's single data record.
            telegram.CFieldText = "73";
            telegram.CIFieldText = "51";
            telegram.DataText = "01 FD 1A 05";
            Assert.Equal(new byte[] { 0x01, 0xFD, 0x1A, 0x05 }, telegram.Data.Single().Data);
            Assert.Equal("01 FD 1A 05", telegram.DataText);
            // A bad hex digit, two bytes given for a one-byte field, and a non-hex data byte must
            // each throw.
            Assert.ThrowsAny<Exception>(() => telegram.CFieldText = "7G");
            Assert.ThrowsAny<Exception>(() => telegram.CIFieldText = "51 52");
            Assert.ThrowsAny<Exception>(() => telegram.DataText = "01 XY");

            UserTelegramSerializer.ExportUserTelegrams(new ThreadSafeObservableCollection<UserTelegram> { telegram });
            UserTelegram loaded = UserTelegramSerializer.LoadUserTelegrams().Single();

            Assert.Equal("Switch outputs", loaded.Name);
            Assert.Equal(TelegrammTypeEnum.LongFrame, loaded.TelegrammType);
            // After loading, the C field reads back as the number 0x73 and the CI field still
            // shows its hex text.
            Assert.Equal(0x73, loaded.CField);
            Assert.Equal("51", loaded.CIFieldText);
            Assert.Equal("01 FD 1A 05", loaded.DataText);
            var frameData = new List<byte>();
            loaded.Data.Single().Serialize(frameData);
            // The loaded record serializes to exactly the four bytes entered, with nothing added
            // before or after them.
            Assert.Equal(new byte[] { 0x01, 0xFD, 0x1A, 0x05 }, frameData);
        }

        [Fact]
        public void MetersAreStoredAndLoaded()
        {
            // The medium is chosen by its code, and after loading it must read as "Water".
            var meter = new Meter { Name = "Hall", PrimaryAddress = 7, SecondaryAddress = "8765ABCD", Baudrate = 9600, Medium = MBusMedium.GetMedium(0x07) };
            MetersSerializer.ExportMeters(new ThreadSafeObservableCollection<Meter> { meter });

            Meter loaded = MetersSerializer.LoadMeters().Single();

            Assert.Equal("Hall", loaded.Name);
            Assert.Equal(7, loaded.PrimaryAddress);
            Assert.Equal("8765ABCD", loaded.SecondaryAddress);
            Assert.Equal(9600, loaded.Baudrate);
            Assert.Equal("Water", loaded.Medium.Name);

            // a damaged file loads as empty but is kept beside itself before the next save
            string file = TestSetup.StoredFile("meters.xml");
            // The .bak copy must hold the damaged text unchanged, showing it was copied aside
            // before the new save replaced the file.
            File.WriteAllText(file, "<damaged");
            Assert.Empty(MetersSerializer.LoadMeters());
            MetersSerializer.ExportMeters(new ThreadSafeObservableCollection<Meter> { meter });
            Assert.Equal("<damaged", File.ReadAllText(file + ".bak"));

            // a failed write reaches the caller
            File.Delete(file);
            // A directory with the file's name makes the write fail; the finally block removes it
            // again.
            Directory.CreateDirectory(file);
            try
            {
                Assert.ThrowsAny<Exception>(() => MetersSerializer.ExportMeters(new ThreadSafeObservableCollection<Meter> { meter }));
            }
            finally
            {
                Directory.Delete(file);
            }
        }

        [Fact]
        public void StoredShortSetsGetParametersOfTheirOwn()
        {
            // The two sets are exported, and then a new handler is built through its non-public
            // constructor, so it loads them from the file and does not use the shared Instance.
            var shortSets = new ThreadSafeObservableCollection<AllaLix> { new AllaLix { Name = "One" }, new AllaLix { Name = "Two" } };
            ParameterSetSerializer.ExportParameterSets(shortSets);
            try
            {
                var handler = (ParameterHandler)Activator.CreateInstance(typeof(ParameterHandler), true);

                AllaLix one = handler.ParameterSets.First(), two = handler.ParameterSets.Last();
                // Each loaded set gets one parameter for each entry of EmuBaseParameter.GetAll,
                // and activating a parameter in one set must leave the other set's copy inactive.
                Assert.Equal(EmuBaseParameter.GetAll().Count, one.Parameters.Count);
                one.Parameters.First().IsActive = true;
                Assert.False(two.Parameters.First().IsActive);
            }
            finally
            {
                // The stored parameter file that the export wrote is removed.
                File.Delete(TestSetup.StoredFile("emuParameters.xml"));
            }
        }

        [Fact]
        public void FirstRunCreatesTheDefaultParameterSets()
        {
            // The shared instance must hold the three default sets in this order, each flagged as
            // default, with the first one selected.
            ParameterHandler handler = ParameterHandler.Instance;

            Assert.Equal(new[] { "Default parameter set", "Allrounder 2019", "Professional 2019" }, handler.ParameterSets.Select(set => set.Name));
            Assert.All(handler.ParameterSets, set => Assert.True(set.IsDefault));
            Assert.Same(handler.ParameterSets.First(), handler.SelectedParameterSet);
            Assert.Equal(229, handler.BytesUsed);
            // one bit a parameter: 2, 12, 16, 44, 48, 73-80, 96-98, 102-104, 108-110, 114-117, 130-134, 137
            Assert.Equal(" 04 10 01 00 00 10 01 00 00 FE 01 00 C7 71 3C 00 7C 02", handler.GetParameterSetId());
        }

        [Fact]
        public void ChangesFromAnotherThreadRunOnTheCreatorsContext()
        {
            // The collection is created while the recording context is current and that context is
            // then set back, so only a context captured at construction can be used later.
            var context = new RecordingContext();
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            var collection = new ThreadSafeObservableCollection<int>();
            SynchronizationContext.SetSynchronizationContext(previous);
            SynchronizationContext raisedOn = null;
            collection.CollectionChanged += (sender, args) => raisedOn = SynchronizationContext.Current;

            // Add runs on a pool thread; the handler must see the recording context as current,
            // and that context must count exactly one Send.
            Task.Run(() => collection.Add(1)).Wait();

            Assert.Same(context, raisedOn);
            Assert.Equal(1, context.Sends);
            Assert.Equal(new[] { 1 }, collection);
        }

        /// <summary>
        /// Counts Send calls and makes itself the current context while the callback runs, then
        /// puts back the previous one, so a handler can tell where it ran.
        /// </summary>
        private class RecordingContext : SynchronizationContext
        {
            public int Sends;

            public override void Send(SendOrPostCallback callback, object state)
            {
                Sends++;
                SynchronizationContext previous = Current;
                SetSynchronizationContext(this);
                callback(state);
                SetSynchronizationContext(previous);
            }
        }
    }
}
