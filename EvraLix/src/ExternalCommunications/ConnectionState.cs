/*
 * Tracks a link's connection state and a translated text for it, raising PropertyChanged for both
 * so bindings update. Setting State raises the State change first and then rebuilds the text.
 * Rebuilding the text raises a second change, for ConnectionStateText.
 */
using EvraLix.Events;
using EvraLix.Translation;
using System.ComponentModel;

namespace EvraLix.ExternalCommunications
{
    public class ConnectionState : INotifyPropertyChanged
    {
        ConnectionStateEnum _state;
        string _connectionStateText;

        /// <summary>
        /// Resets to not open. The setter already rebuilds the text, so the extra CreateText call
        /// raises the text change once more.
        /// </summary>
        public void ReInitStates( )
        {
            State = ConnectionStateEnum.ConnectionNotOpen;
            CreateText( );
        }

        public ConnectionStateEnum State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                OnPropertyChanged( "State" );  
                CreateText( );
            }
        }

        public string ConnectionStateText
        {
            get
            {
                return _connectionStateText;
            }
            set
            {
                _connectionStateText = value;
                OnPropertyChanged( "ConnectionStateText" );
            }
        }

        /// <summary>
        /// States other than the three handled leave the previous text in place. A translation that
        /// is not a string yields null.
        /// </summary>
        private void CreateText( )
        {
            switch( State )
            {
                case ConnectionStateEnum.ConnectionNotOpen:
                    ConnectionStateText = TranslationManager.Instance.Translate( "notOpen" ) as string;
                    break;
                case ConnectionStateEnum.ConnectionFailed:
                    ConnectionStateText = TranslationManager.Instance.Translate( "connectionFailed" ) as string;
                    break;
                case ConnectionStateEnum.ConnectionOk:
                    ConnectionStateText = TranslationManager.Instance.Translate( "connectionOk" ) as string;
                    break;
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged( string name )
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if( handler != null )
            {
                handler( this, new PropertyChangedEventArgs( name ) );
            }
        }
        #endregion
    }
}
