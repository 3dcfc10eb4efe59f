/*
 * A telegram that exposes its C field, CI field and list of data records.
 */
using System.Collections.Generic;
using EvraLix.Containers;

namespace EvraLix.Interfaces
{
    public interface ILongFrame : ITelegram
    {
        byte CField { get; }
        byte CIField { get; }
        List<MBusData> Data { get; }
    }
}
