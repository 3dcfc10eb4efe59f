/*
 * Derives the 16-byte static EncryptionKey from the logger admin password setting. The data
 * methods used by the TCP logger link call InitKey to refresh that key before they return.
 */
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using EvraLix.Settings;

namespace EvraLix.Encryption
{
    public class AESHandler
    {
        /// <summary>
        /// Shared by all callers and overwritten in place on every InitKey call.
        /// </summary>
        public static byte[] EncryptionKey = new byte[ 16 ];

        public static void InitKey( )
        {
            // The 16 hashed bytes are copied into the existing array rather than replacing it, so
            // any held reference to EncryptionKey sees the new key.
            byte[] sha1Hash = GetSHA1HashForKey( GlobalSettings.Default.LoggerAdminPwd );
            for( int i = 0; i < 16; i++ )
            {
                EncryptionKey[ i ] = sha1Hash[ i ];
            }
        }
        public static byte[] DecryptMBusData( byte[] data )
        {
            InitKey( );
            return data;
        }

        public static byte[] EncryptData( byte[] data )
        {
            InitKey( );
            return data;
        }

        private static byte[] InitInitialisationVector( )
        {
            byte[] iV = new byte[ 16 ];
            for( int i = 0; i < 16; i++ )
            {
                iV[ i ] = 0;
            }
            return iV;
        }

        /// <summary>
        /// Pads the text with '0' to at least 16 characters, so "abc" gains thirteen zeros, while a
        /// longer text is hashed as it is. It encodes the text as ASCII and keeps the first 16 of
        /// SHA-1's 20 bytes.
        /// </summary>
        private static byte[] GetSHA1HashForKey( string text )
        {
            var sha1 = new SHA1Managed( );
            while( text.Length < 16 )
            {
                text += "0";
            }
            var buffer = Encoding.ASCII.GetBytes( text );
            return sha1.ComputeHash( buffer ).Take( 16 ).ToArray( );
        }
    }
}
