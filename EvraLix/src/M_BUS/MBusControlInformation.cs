/*
 * Enumerates the application error codes a slave can report and the CI-field byte values the code
 * recognizes.
 */
using EvraLix.Telegrams;
using EvraLix.Framework;

namespace EvraLix.M_BUS
{
    public enum MBusApplicationErrors
    {
        ApplicationErrorUnspecified                 = 0,
        ApplicationErrorUnimplementedCiField        = 1,
        ApplicationErrorBufferToLong                = 2,
        ApplicationErrorToManyRecords               = 3,
        ApplicationErrorPrematureEndOfRecord        = 4,
        ApplicationErrorMoreThan10Dife              = 5,
        ApplicationErrorMoreThan10Vife              = 6,
        /// <summary>
        /// No member has value 7 or a value from 10 to 15, so a raw code cast to this enum can fall
        /// outside the named errors.
        /// </summary>
        ApplicationErrorBusy                        = 8,
        ApplicationErrorTooManyReadouts             = 9,
        ApplicationErrorAccessDenied                = 16,
        ApplicationErrorCommandUnknown              = 17,
        ApplicationErrorParameterMissing            = 18,
        ApplicationErrorUnknownReceiverAddress      = 19,
        ApplicationErrorDecryptionKeyFails          = 20,
        ApplicationErrorEncryptionMethodNotSupported= 21,
        ApplicationErrorSignatureNotSupported       = 22,
        ApplicationErrorDynamiApplicationError      = 0xF0
    }

    public enum CiField
    {
        CiFieldApplicationReset = 0x50,
        CiFieldDataSendMasterToSlave = 0x51,
        CiFieldSelectionOfSlaves = 0x52,
        CiFieldSynchronizeAction = 0x5C,
        CiFieldReportOfApplicationErrors = 0x70,
        CiFieldReportOfAlarms = 0x71,
        /// <summary>
        /// 0x72 carries a 12-byte header, 0x7A a 4-byte header and 0x78 none, and the header length
        /// decides where the data records begin.
        /// </summary>
        CiField12ByteHeader = 0x72,
        CiFieldWithoutHeader = 0x78,
        CiField4ByteHeader = 0x7A
    }
}
