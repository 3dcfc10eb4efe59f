/*
 * Decodes 1, 2, 3, 4, 6 or 8 bytes, given least significant first, into a long and returns it
 * scaled by a power of ten. Multi-byte input is read as two's complement, so a set top bit makes
 * the value negative, while the single byte is kept unsigned. GetValue shows a fixed number of
 * decimals for multipliers -1 to -6.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace EvraLix.Containers
{
    public class MBusIntegerValue : IMBusValue
    {
        private long _value;

        public MBusIntegerValue( byte value )
        {
            // No sign conversion here, so 0xFF stays 255.
            _value = value;
        }

        public MBusIntegerValue( byte value0, byte value1 )
        {
            List<byte> bytes = new List<byte>( );
            bytes.Add( value0 );
            bytes.Add( value1 );
            _value = GetSignedIntegerValueFromMbusByteArray( bytes.ToArray( ) );
        }

        public MBusIntegerValue( byte value0, byte value1, byte value2 )
        {
            List<byte> bytes = new List<byte>( );
            bytes.Add( value0 );
            bytes.Add( value1 );
            bytes.Add( value2 );
            _value = GetSignedIntegerValueFromMbusByteArray( bytes.ToArray( ) );
        }

        public MBusIntegerValue( byte value0, byte value1, byte value2, byte value3 )
        {
            List<byte> bytes = new List<byte>( );
            bytes.Add( value0 );
            bytes.Add( value1 );
            bytes.Add( value2 );
            bytes.Add( value3 );
            _value = GetSignedIntegerValueFromMbusByteArray( bytes.ToArray( ) );
        }

        public MBusIntegerValue( byte value0, byte value1, byte value2, byte value3, byte value4, byte value5 )
        {
            List<byte> bytes = new List<byte>( );
            bytes.Add( value0 );
            bytes.Add( value1 );
            bytes.Add( value2 );
            bytes.Add( value3 );
            bytes.Add( value4 );
            bytes.Add( value5 );
            _value = GetSignedIntegerValueFromMbusByteArray( bytes.ToArray( ) );
        }

        public MBusIntegerValue( byte value0, byte value1, byte value2, byte value3, byte value4, byte value5, byte value6, byte value7 )
        {
            List<byte> bytes = new List<byte>( );
            bytes.Add( value0 );
            bytes.Add( value1 );
            bytes.Add( value2 );
            bytes.Add( value3 );
            bytes.Add( value4 );
            bytes.Add( value5 );
            bytes.Add( value6 );
            bytes.Add( value7 );
            _value = GetSignedIntegerValueFromMbusByteArray( bytes.ToArray( ) );
        }

        /// <summary>
        /// The array is reversed in place so the most significant byte comes first, then its bytes
        /// are shifted in one at a time.
        /// </summary>
        private long GetSignedIntegerValueFromMbusByteArray( byte[] array )
        {
            long retValue = 0;
            Array.Reverse( array );
            ulong uintValue = 0;
            for( int i = 0; i < array.Length; i++ )
            {
                uintValue = uintValue << 8;
                uintValue += array[ i ];
            }

            // max is all ones for the given length, e.g. 0xFFFF for two bytes.
            ulong max = 0;
            for( int i = 0; i < array.Length; i++ )
            {
                max = max << 8;
                max += 0xFF;
            }

            // Above max / 2 means the top bit is set, and subtracting max + 1 gives the negative
            // value: 0xFE, 0xFF reverses to 0xFFFE = 65534, and 65534 - 65535 - 1 = -2.
            if( uintValue > max / 2 )
            {
                // For eight bytes max is ulong.MaxValue, which casts to -1 in the default
                // unchecked context. The subtraction and decrement then cancel, and the wrapped
                // cast is already the signed value.
                retValue = ( long )uintValue;
                retValue -= ( long )max;
                retValue--;
            }
            else
            {
                retValue = ( long )uintValue;
            }

            return retValue;
        }

        /// <summary>
        /// Truncates after scaling, so -1234 with -2 gives -12.
        /// </summary>
        public long GetValueAsInt( int valueMultiplier )
        {
            return ( long )( _value * Math.Pow( 10, valueMultiplier ) );
        }

        public string GetValue( int valueMultiplier )
        {
            double value = _value;
            value *= Math.Pow( 10, valueMultiplier );

            // Multipliers -1 to -6 get that many fixed decimals, so 1200 with -3 shows 1.200
            // rather than 1.2. Any other multiplier uses the default format, e.g. 12 with 2 gives
            // 1200.
            switch( valueMultiplier )
            {
                case -1:
                    return value.ToString( "0.0" );
                case -2:
                    return value.ToString( "0.00" );
                case -3:
                    return value.ToString( "0.000" );
                case -4:
                    return value.ToString( "0.0000" );
                case -5:
                    return value.ToString( "0.00000" );
                case -6:
                    return value.ToString( "0.000000" );
                default:
                    return value.ToString( );
            }
        }
    }
}
