/*
 * Supplies a fixed set of selectable logging intervals, each pairing a number with a display
 * label. The list is built on the first request and then returned as the same shared list on every
 * call. ToString returns the label, so list controls show the label text.
 */
using System.Collections.Generic;

namespace EvraLix.Containers
{
    public class LoggingIntervall
    {
        /// <summary>
        /// Null until the first GetAllLoggingIntervalls call. After that it holds the one list
        /// handed to every caller, so a change a caller makes to it is seen by later callers.
        /// </summary>
        private static ICollection<LoggingIntervall> _intervalls;

        public int Intervall { get; set; }
        public string Name { get; set; }

        public LoggingIntervall( )
        {
        }

        public LoggingIntervall( int intervall, string name )
        {
            Intervall = intervall;
            Name = name;
        }

        public override string ToString( )
        {
            return Name;
        }

        public static ICollection<LoggingIntervall> GetAllLoggingIntervalls( )
        {
            if( _intervalls == null )
            {
                _intervalls = new List<LoggingIntervall>( );
                // The labels read the numbers as seconds, e.g. 300 is shown as "5 min" and 3600 as
                // "60 min".
                _intervalls.Add( new LoggingIntervall( 30, "30 s" ) );
                _intervalls.Add( new LoggingIntervall( 60, "1 min" ) );
                _intervalls.Add( new LoggingIntervall( 300, "5 min" ) );
                _intervalls.Add( new LoggingIntervall( 900, "15 min" ) );
                _intervalls.Add( new LoggingIntervall( 1800, "30 min" ) );
                _intervalls.Add( new LoggingIntervall( 3600, "60 min" ) );
            }
            return _intervalls;
        }
    }
}
