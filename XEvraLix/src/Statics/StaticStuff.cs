/*
 * Exposes the M-Bus media, serial baud rates and logging intervals as static properties; each
 * getter asks its source class again on every read.
 */
using System.Collections.Generic;

using EvraLix.Containers;
using EvraLix.ExternalCommunications;

namespace XEvraLix.Statics
{
    public static class StaticStuff
    {
        public static ICollection<MBusMedium> Mediums { get => MBusMedium.Mediums; }
        public static ICollection<int> Baudrates { get => SerialPortCommunication.AvailableBaudrates(); }
        
        public static ICollection<LoggingIntervall> LoggingIntervalls { get => LoggingIntervall.GetAllLoggingIntervalls(); }
    }
}
