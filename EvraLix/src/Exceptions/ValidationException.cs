/*
 * Exception that carries only a message, passed on to Exception.
 */
using System;

namespace EvraLix.Exceptions
{
    public class ValidationException : Exception
    {
        public ValidationException( string message ) : base( message )
        {
        }
    }
}
