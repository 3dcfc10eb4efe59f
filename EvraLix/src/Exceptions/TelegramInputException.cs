/*
 * Thrown by the TCP logger link when data to send exceeds 255 bytes.
 */
using System;

namespace EvraLix.Exceptions
{
    public class TelegramInputException : Exception
    {
        public TelegramInputException( string message ) : base( message )
        {
        }
    }
}
