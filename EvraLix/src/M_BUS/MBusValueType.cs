/*
 * Maps the 4-bit data-field code of an M-Bus DIF to its encoding: integer sizes, float, BCD digit
 * counts, variable length or special functions.
 */
namespace EvraLix.M_BUS
{
    public enum MBusValueType
    {
        ValueNoData = 0x00,
        Value1ByteInt = 0x01,
        Value2ByteInt = 0x02,
        Value3ByteInt = 0x03,
        Value4ByteInt = 0x04,
        Value4ByteFloat = 0x05,
        Value6ByteInt = 0x06,
        Value8ByteInt = 0x07,
        ValueSelectionForReadout = 0x08,
        Value2Bcd = 0x09,
        Value4Bcd = 0x0A,
        Value6Bcd = 0x0B,
        Value8Bcd = 0x0C,
        ValueVariableLength = 0xD,
        Value12Bcd = 0xE,
        ValueSpecialFunctions = 0xF
    }
}
