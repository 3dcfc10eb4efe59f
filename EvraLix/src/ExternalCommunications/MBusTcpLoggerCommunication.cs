/*
 * Links to a logger over TCP through one background task that connects to the address and port
 * from the settings, polls for incoming bytes and writes queued outgoing data. Received bytes pass
 * through AESHandler.DecryptMBusData and are raised through DataReceived. They are tagged as
 * gateway data for ten seconds after a send and as monitoring data otherwise. SendData only hands
 * a buffer to the worker through a flag, and the worker does the actual write. The shared
 * ConnectionState becomes OK on connect and on each read, and failed on any exception in the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Windows;
using EvraLix.Translation;
using System.Threading.Tasks;
using System.Threading;
using EvraLix.Events;
using EvraLix.Encryption;
using System.Net.Sockets;
using EvraLix.Settings;

namespace EvraLix.ExternalCommunications
{
    public class MBusTcpLoggerCommunication : ICommunication
    {

        #region Member
        private TcpClient _client;
        private CancellationTokenSource _cancellationTokenSource;
        private int _activeBaudrate;
        /// <summary>
        /// Set by SendData after _dataToSend is assigned, and cleared by the worker once the write
        /// returns. Only one buffer is pending at a time, so a second SendData before the write
        /// replaces the first.
        /// </summary>
        private bool _sendDataToLogger;
        private List<byte> _dataToSend;

        private ConnectionState _connectionState;
        /// <summary>
        /// One-shot timer that ends gateway mode ten seconds after the latest send.
        /// </summary>
        private Timer _mbusLoggerGatewayModeTimer;

        private bool _isGatewayMode;
        private Task _task;

        #endregion

        #region Constructor
        public MBusTcpLoggerCommunication( ConnectionState connectionState )
        {
            _cancellationTokenSource = new CancellationTokenSource( );
            _sendDataToLogger = false;
            _connectionState = connectionState;
            _connectionState.State = ConnectionStateEnum.ConnectionNotOpen;
            // Created without a due time, so the callback does not run until DoWork arms it with
            // Change.
            _mbusLoggerGatewayModeTimer = new Timer( FinishGatewayModeTimer );
            _isGatewayMode = false;
        }

        #endregion

        #region Methods
        public void Open( )
        {
            _activeBaudrate = GlobalSettings.Default.Baudrate;
            // An earlier worker is cancelled and given up to ten seconds to stop. A fresh token
            // source is needed because a cancelled one stays cancelled.
            if( _task != null )
            {
                _cancellationTokenSource.Cancel( );
                _task.Wait( 10000 );
                _cancellationTokenSource = new CancellationTokenSource( );
            }
            // The lambda reads _cancellationTokenSource when the task runs, which is after the
            // replacement above, so it gets the new token.
            _task = new Task( ( ) => DoWork( _cancellationTokenSource.Token ) );
            _task.Start( );
        }

        public void SendData( ICollection<byte> data )
        {
            byte[] cryptedData = AESHandler.EncryptData( data.ToArray( ) );

            List<byte> cryptDataList = new List<byte>( );
            cryptDataList.AddRange( cryptedData );
            // Up to 255 bytes are accepted: 255 passes, and 256 throws TelegramInputException with
            // a translated message.
            if( cryptDataList.Count <= 255 )
            {
                _dataToSend = cryptDataList;
                _sendDataToLogger = true;
            }
            else
            {
                throw new EvraLix.Exceptions.TelegramInputException( TranslationManager.Instance.Translate( "bufferTooLong" ) as string );
            }
        }

        public void Close( )
        {
            Dispose( );
        }

        public event EventHandler DataReceived;

        public int Baudrate
        {
            get
            {
                return _activeBaudrate;
            }
        }

        /// <summary>
        /// Only stores the value that Baudrate reports; nothing is sent to the logger.
        /// </summary>
        public void ChangeBaudrate( int newBaudrate )
        {
            _activeBaudrate = newBaudrate;
        }

        private void DecryptData( ICollection<byte> receivenData )
        {
            byte[] data = null;
            int orgLength = receivenData.Count;
            byte[] decryptedData = AESHandler.DecryptMBusData( receivenData.ToArray( ) );
            // Only the first orgLength bytes are passed on. If the result is shorter than the
            // input, no event is raised.
            if( orgLength <= decryptedData.Length )
            {
                data = decryptedData.Take( orgLength ).ToArray( );
                if( DataReceived != null )
                {
                    CommunicationEventArgs args = new CommunicationEventArgs( data.ToList( ) );
                    if( _isGatewayMode )
                    {
                        args.DataMode = DataMode.DataModeGatewayRxData;
                    }
                    else
                    {
                        args.DataMode = DataMode.DataModeMonitoringRxData;
                    }
                    DataReceived( this, args );
                }
            }
        }

        /// <summary>
        /// Runs until the token is cancelled or the port setting is not an integer. A non-integer
        /// port breaks the loop and ends the worker until Open starts a new one.
        /// </summary>
        public void DoWork( CancellationToken token )
        {
            byte[] buffer = new byte[ 1024 ];
            int bytesRead = 0;
            while( !token.IsCancellationRequested )
            {
                try
                {
                    // Reconnects whenever there is no client or the client reports disconnected,
                    // closing the old one first. TcpClient(host, port) connects at once and throws
                    // if it cannot, which lands in the catch below.
                    if( _client == null || !_client.Connected )
                    {
                        string ipAddress = GlobalSettings.Default.LoggerAddress;
                        if( !int.TryParse( GlobalSettings.Default.LoggerPort, out int port ) )
                        {
                            break;
                        }
                        if( _client != null )
                        {
                            _client.Close( );
                        }
                        _client = new TcpClient( ipAddress, port );
                        _connectionState.State = ConnectionStateEnum.ConnectionOk;
                    }

                    NetworkStream ns = _client.GetStream( );

                    bytesRead = 0;
                    // Read is called only when data is waiting, so it does not block the loop.
                    // Each read of up to 1024 bytes raises its own event, so a telegram can arrive
                    // split over several events.
                    if( ns.DataAvailable )
                    {
                        bytesRead = ns.Read( buffer, 0, buffer.Length );
                        if( bytesRead > 0 )
                        {
                            byte[] bytes = buffer.Take( bytesRead ).ToArray( );
                            DecryptData( bytes.ToList( ) );
                            _connectionState.State = ConnectionStateEnum.ConnectionOk;
                        }
                    }

                    if( _sendDataToLogger )
                    {
                        // Gateway mode and the ten-second window start before the write, and each
                        // send restarts the window. If Write throws, the flag stays set and the
                        // buffer is sent again after reconnecting.
                        _isGatewayMode = true;
                        _mbusLoggerGatewayModeTimer.Change( 10000, 0 );
                        ns.Write( _dataToSend.ToArray( ), 0, _dataToSend.Count );
                        _sendDataToLogger = false;
                    }

                    // Sleeps only on idle passes, so waiting data is read without delay. The catch
                    // path skips the sleep, so a failed connect is retried at once.
                    if( bytesRead == 0 )
                    {
                        Thread.Sleep( 100 );
                    }
                }
                catch( Exception )
                {
                    _connectionState.State = ConnectionStateEnum.ConnectionFailed;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timer fires.
        /// </summary>
        private void FinishGatewayModeTimer( object state )
        {
            _isGatewayMode = false;
        }

        #endregion

        #region IDisposable
        public void Dispose( )
        {
            // The worker is stopped first, so it cannot connect a new client after this closes it.
            if( _task != null )
            {
                _cancellationTokenSource.Cancel( );
                _task.Wait( 5000 );
            }

            // Closes the client only if it still reports connected.
            if( _client != null && _client.Connected )
            {
                _client.Close( );
            }
        }
        #endregion

        public CommunicationTypeEnum ConfigurationType
        {
            get
            {
                return CommunicationTypeEnum.MBusLoggerCommunication;
            }
        }

        /// <summary>
        /// Maps the active baud rate to a code, from 0 for 300 up to 5 for 9600. Any other rate
        /// gets 3, the same as 2400.
        /// </summary>
        private byte GetBaudrateCooding( )
        {
            switch( _activeBaudrate )
            {
                case 300:
                    return 0;
                case 600:
                    return 1;
                case 1200:
                    return 2;
                case 2400:
                    return 3;
                case 4800:
                    return 4;
                case 9600:
                    return 5;
                default:
                    return 3;
            }
        }
    }
}
