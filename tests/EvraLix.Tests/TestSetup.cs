using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using EvraLix.Translation;
using Xunit;

// The library keeps singletons (settings, translation, handlers), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvraLix.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// Stored files and settings go to a fresh folder, and the texts come from the resx as at
        /// the program's start.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            string home = Path.Combine(Path.GetTempPath(), "evralix-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            TranslationManager.Instance.TranslationProvider = new ResxTranslationProvider("EvraLix.Translation.Resources", typeof(TranslationManager).Assembly);
        }

        /// <summary>
        /// Where the library stores a file of the given name.
        /// </summary>
        internal static string StoredFile(string fileName)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Contoso_Metering\\MB-Connect\\" + fileName;
        }

        /// <summary>
        /// A long frame: 68 L L 68, the body from the C-field on, checksum, 16.
        /// </summary>
        internal static List<byte> LongFrame(params byte[] body)
        {
            var frame = new List<byte> { 0x68, (byte)body.Length, (byte)body.Length, 0x68 };
            frame.AddRange(body);
            frame.Add((byte)body.Sum(b => b));
            frame.Add(0x16);
            return frame;
        }

        /// <summary>
        /// RSP_UD from primary address 5 with a 12-byte header: secondary address 12345678, the
        /// given manufacturer, version and medium, then the records.
        /// </summary>
        internal static List<byte> ReadoutAnswer(byte[] manufacturer, byte version, byte medium, params byte[] records)
        {
            var body = new List<byte> { 0x08, 0x05, 0x72, 0x78, 0x56, 0x34, 0x12 };
            body.AddRange(manufacturer);
            body.AddRange(new byte[] { version, medium, 0x01, 0x00, 0x00, 0x00 });
            body.AddRange(records);
            return LongFrame(body.ToArray());
        }
    }
}
