/*
 * Checks the text lookup that the module initializer installs, and the rules of the M-Bus input
 * validator. Translation falls back to the key when the resx lacks it or no provider is set. The
 * validator returns a bool and puts its message in the out parameter, which is empty for the valid
 * address.
 */
using System.Resources;
using EvraLix.M_BUS;
using EvraLix.Translation;
using Xunit;

namespace EvraLix.Tests
{
    public class TranslationAndValidationTests
    {
        [Fact]
        public void TranslationComesFromTheResxOrIsTheKey()
        {
            TranslationManager manager = TranslationManager.Instance;
            Assert.Equal("Meter", manager.Translate("meter"));
            Assert.Equal("Baud rate", manager.TranslationProvider.Translate("Baudrate"));
            Assert.Equal("noSuchKey", manager.Translate("noSuchKey"));
            // the texts come from the assembly handed in
            Assert.Throws<MissingManifestResourceException>(() => new ResxTranslationProvider("EvraLix.Translation.Resources", typeof(TestSetup).Assembly).Translate("meter"));

            // The manager is a process-wide singleton, so the provider is restored in the finally
            // block; otherwise later tests would get bare keys back instead of texts.
            ITranslationProvider provider = manager.TranslationProvider;
            try
            {
                manager.TranslationProvider = null;
                Assert.Equal("meter", manager.Translate("meter"));
            }
            finally
            {
                manager.TranslationProvider = provider;
            }
        }

        [Fact]
        public void ValidatorRules()
        {
            string error;
            Assert.True(MBusValidator.ValidateSecondaryAddress("1234abCD", out error));
            Assert.Equal(string.Empty, error);
            Assert.False(MBusValidator.ValidateSecondaryAddress("1234", out error));
            Assert.Equal("The address must have 8 digits.", error);
            Assert.False(MBusValidator.ValidateSecondaryAddress("1234567G", out error));
            Assert.Equal("Only the digits 0-9 and A-F are allowed.", error);

            // The datalogger index takes one to eight characters, where the secondary address
            // needs exactly eight; "-1" fails on the character rule, not on length.
            Assert.True(MBusValidator.ValidateDataloggerIndex("0", out error));
            Assert.True(MBusValidator.ValidateDataloggerIndex("12345678", out error));
            Assert.False(MBusValidator.ValidateDataloggerIndex("", out error));
            Assert.False(MBusValidator.ValidateDataloggerIndex("123456789", out error));
            Assert.Equal("The address must have 8 digits.", error);
            Assert.False(MBusValidator.ValidateDataloggerIndex("-1", out error));
            Assert.Equal("Only the digits 0-9 and A-F are allowed.", error);
        }
    }
}
