/*
 * Decodes four bytes as a 32-bit float and returns it scaled by a power of ten, as a truncated
 * long or as culture-formatted text.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace EvraLix.Containers
{
    public class MBusFloatValue : IMBusValue
    {
        private float _value;

        public MBusFloatValue( byte value0, byte value1, byte value2, byte value3 )
        {
            List<byte> bytes = new List<byte>( );
            bytes.Add( value0 );
            bytes.Add( value1 );
            bytes.Add( value2 );
            bytes.Add( value3 );
            // BitConverter uses the machine's byte order. On little-endian hardware value0 is the
            // lowest byte, so 00 00 80 3F gives 1.0.
            _value = BitConverter.ToSingle( bytes.ToArray( ), 0 );
        }

        public long GetValueAsInt( int valueMultiplier )
        {
            return ( long )( _value * Math.Pow( 10, valueMultiplier ) );
        }

        public string GetValue( int valueMultiplier )
        {
            double value = _value;
            value *= Math.Pow( 10, valueMultiplier );
            return value.ToString( );
        }
    }
}
