/*
 * Declares text and integer access to a value, each taking a multiplier, and the formats a value
 * may have.
 */
using System.Xml.Serialization;

namespace EvraLix.Containers
{
    public interface IMBusValue
    {
        string GetValue(int valueMultiplier);
        long GetValueAsInt(int valueMultiplier);
    }

    public enum MBusValueFormat
    {
        NormalValue,
        DateTimeTypeG,
        DateTimeTypeF,
        DateTimeTypeJ,
        DateTimeTypeI
    }
}
