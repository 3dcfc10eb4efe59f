/*
 * Talks over a serial port held in a static field, so every instance shares the port opened last.
 * Open uses the configured port name, or the first listed one if that name is absent. It opens the
 * port at the configured rate with even parity, 8 data bits and one stop bit. SendData and
 * ChangeBaudrate open the port on demand. Incoming bytes are collected in OnDataReceived and
 * raised through DataReceived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Windows;
using EvraLix.Translation;
using EvraLix.Events;
using System.Threading;
using EvraLix.Settings;

namespace EvraLix.ExternalCommunications
{
    public class SerialPortCommunication : ICommunication
    {
        #region Member
        private static SerialPort _serialPort;
        #endregion

        #region Constructor
        public SerialPortCommunication( )
        {
        }

        /// <summary>
        /// Replaces the shared port for all instances.
        /// </summary>
        public SerialPortCommunication( SerialPort port )
        {
            _serialPort = port;
        }
        #endregion

        #region Methods
        public void Open( )
        {
            // Any open port is closed before a new SerialPort object replaces it.
            if( _serialPort != null && _serialPort.IsOpen )
            {
                _serialPort.Close( );
            }

            string comPort = GlobalSettings.Default.ComPort;

            int baudrate = GlobalSettings.Default.Baudrate;
            if( SerialPort.GetPortNames( ).Length == 0 )
            {
                throw new System.IO.IOException( TranslationManager.Instance.Translate( "noComPortFound" ) as string );
            }

            // A configured name that is not present falls back to the first name GetPortNames
            // returns.
            if( !SerialPort.GetPortNames( ).Contains( comPort ) )
            {
                comPort = SerialPort.GetPortNames( ).First( );
            }

            _serialPort = new SerialPort( comPort, baudrate, Parity.Even, 8, StopBits.One );
            _serialPort.ReadTimeout = 500;
            _serialPort.WriteTimeout = 500;
            _serialPort.DataReceived += OnDataReceived;
            // Code page 28591 is ISO-8859-1, which maps each byte to one character.
            _serialPort.Encoding = Encoding.GetEncoding( 28591 );
            _serialPort.DtrEnable = true;
            _serialPort.RtsEnable = true;
            _serialPort.Open( );
            // Open blocks the caller for one second after the port opens.
            Thread.Sleep( 1000 );
        }

        public int Baudrate
        {
            get
            {
                // Returns 0 while no port exists.
                if( _serialPort == null )
                {
                    return 0;
                }
                return _serialPort.BaudRate;
            }
        }

        public void SendData( ICollection<byte> data )
        {
            if( _serialPort == null || !_serialPort.IsOpen )
            {
                Open( );
            }
            // Unread bytes are dropped before writing, so the next DataReceived carries only data
            // that arrives after this send.
            _serialPort.DiscardInBuffer( );
            _serialPort.Write( data.ToArray( ), 0, data.Count );
        }

        public void Close( )
        {
            if( _serialPort != null )
            {
                _serialPort.Close( );
            }
        }

        public event EventHandler DataReceived;
        #endregion

        #region Static Methods

        public static ICollection<string> AvailableSerialPorts( )
        {
            List<string> ports = new List<string>( );
            ports.AddRange( SerialPort.GetPortNames( ) );
            return ports;
        }

        public static ICollection<int> AvailableBaudrates( )
        {
            return new List<int> { 300, 1200, 2400, 4800, 9600 };
        }


        #endregion

        public void ChangeBaudrate( int newBaudrate )
        {
            if( _serialPort == null || !_serialPort.IsOpen )
            {
                Open( );
            }
            // The rate changes only when it differs, and a 50 ms pause follows before returning.
            if( _serialPort.BaudRate != newBaudrate )
            {
                _serialPort.BaudRate = newBaudrate;
                Thread.Sleep( 50 );
            }
        }

        public CommunicationTypeEnum ConfigurationType
        {
            get
            {
                return CommunicationTypeEnum.SerialCommunication;
            }
        }

        /// <summary>
        /// SerialPort raises this on a secondary thread. It reads at least one byte and then drains
        /// whatever is buffered. A ReadByte that waits past the 500 ms ReadTimeout throws, and any
        /// exception drops the bytes collected so far without raising the event.
        /// </summary>
        private void OnDataReceived( object sender, SerialDataReceivedEventArgs e )
        {
            try
            {
                List<byte> data = new List<byte>( );
                do
                {
                    data.Add( ( byte )_serialPort.ReadByte( ) );
                }
                while( _serialPort.BytesToRead != 0 );

                if( DataReceived != null )
                {
                    DataReceived( this, new CommunicationEventArgs( data ) );
                }
            }
            catch( Exception )
            {
            }
        }
    }
}
