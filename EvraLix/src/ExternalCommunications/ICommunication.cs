using System;
using System.Collections.Generic;

namespace EvraLix.ExternalCommunications
{
    public enum ConnectionStateEnum
    {
        /// <summary>
        /// Connection not open
        /// </summary>
        ConnectionNotOpen,
        /// <summary>
        /// Connection is open and functional
        /// </summary>
        ConnectionOk,
        /// <summary>
        /// Connection failed. Not functional as intended.
        /// </summary>
        ConnectionFailed
    }

    public enum CommunicationTypeEnum
    {
        /// <summary>
        /// Values are fixed explicitly because the type is stored as a number in configuration.
        /// </summary>
        MBusLoggerCommunication = 1,
        SerialCommunication = 0
    }

    public interface ICommunication
    {
        void Open();

        /// <summary>
        /// Takes the complete frame bytes; the link adds no framing of its own.
        /// </summary>
        void SendData(ICollection<byte> data);

        void Close();

        int Baudrate { get; }

        void ChangeBaudrate(int newBaudrate);

        /// <summary>
        /// Signals only that bytes arrived; the handler must read them through the concrete link.
        /// </summary>
        event EventHandler DataReceived;

        CommunicationTypeEnum ConfigurationType { get; }
    }
}
