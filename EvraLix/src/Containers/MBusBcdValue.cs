/*
 * Holds a number decoded from packed BCD bytes given least significant byte first, each byte
 * adding two decimal digits. The number is returned scaled by a power of ten, either as a
 * truncated long or as text.
 */
using System;


namespace EvraLix.Containers
{
    public class MBusBcdValue : IMBusValue
    {
        private long _value;

        public MBusBcdValue( byte bcd0 )
        {
            _value = BcdToInt( bcd0 );
        }

        public MBusBcdValue( byte bcd0, byte bcd1 )
        {
            _value = BcdToInt( bcd0 );
            // Each further byte sits two digits higher: bytes 0x34, 0x12 give 34 + 12 * 100 =
            // 1234.
            _value += ( BcdToInt( bcd1 ) * 100 );
        }

        public MBusBcdValue( byte bcd0, byte bcd1, byte bcd2 )
        {
            _value = BcdToInt( bcd0 );
            _value += ( BcdToInt( bcd1 ) * 100 );
            _value += ( BcdToInt( bcd2 ) * 10000 );
        }

        public MBusBcdValue( byte bcd0, byte bcd1, byte bcd2, byte bcd3 )
        {
            _value = BcdToInt( bcd0 );
            _value += ( BcdToInt( bcd1 ) * 100 );
            _value += ( BcdToInt( bcd2 ) * 10000 );
            _value += ( BcdToInt( bcd3 ) * 1000000 );
        }

        public MBusBcdValue( byte bcd0, byte bcd1, byte bcd2, byte bcd3, byte bcd4, byte bcd5 )
        {
            _value = BcdToInt( bcd0 );
            _value += ( BcdToInt( bcd1 ) * 100 );
            _value += ( BcdToInt( bcd2 ) * 10000 );
            _value += ( BcdToInt( bcd3 ) * 1000000 );
            // The L suffix makes these products long, since 99 * 100000000 would overflow int.
            _value += ( BcdToInt( bcd4 ) * 100000000L );
            _value += ( BcdToInt( bcd5 ) * 10000000000L );
        }

        /// <summary>
        /// Scaling goes through double and the cast truncates toward zero: 1234 with multiplier -2
        /// gives 12.34 and returns 12.
        /// </summary>
        public long GetValueAsInt( int valueMultiplier )
        {
            return ( long )( _value * Math.Pow( 10, valueMultiplier ) );
        }

        /// <summary>
        /// The text comes from double.ToString with the current culture, so the decimal separator
        /// depends on it.
        /// </summary>
        public string GetValue( int valueMultiplier )
        {
            double value = _value;
            value *= Math.Pow( 10, valueMultiplier );
            return value.ToString( );
        }

        /// <summary>
        /// The high nibble is the tens digit and the low nibble the units: 0x34 gives 34. Nibbles
        /// above 9 are not rejected, so 0x1A gives 20.
        /// </summary>
        private int BcdToInt( byte bcdValue )
        {
            return ( ( bcdValue >> 4 ) * 10 ) + ( bcdValue & 0x0F );
        }
    }
}
