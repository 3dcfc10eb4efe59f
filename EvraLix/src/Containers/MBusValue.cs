/*
 * Enumerates the stages of a meter readout and the kinds of recorded value: instantaneous,
 * maximum, minimum or during an error state.
 */
using System;
using EvraLix.Framework;
using EvraLix.M_BUS;

namespace EvraLix.Containers
{
    public enum MeterReadoutState
    {
        MeterReadoutStateNone,
        MeterReadoutStateActive,
        MeterReadoutStateSuccess,
        MeterReadoutStateFailed
    }

    public enum ValueType
    {
        InstantaneousValue,
        MaximumValue,
        MininumValue,
        ValueDuringErrorState
    }
}
