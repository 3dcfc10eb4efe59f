/*
 * Carries bytes received over a link together with a DataMode tag. The tag defaults to serial-port
 * mode, and the TCP logger link overrides it.
 */
using System;
using System.Collections.Generic;

namespace EvraLix.Events
{
    public class CommunicationEventArgs: EventArgs
    {
        public CommunicationEventArgs( ICollection<byte> receivedData )
        {
            ReceivedData = receivedData;
            DataMode = DataMode.DataModeComPortMode;
        }
        public ICollection<byte> ReceivedData { get; set; }
        public DataMode DataMode { get; set; }
    }
}
