/*
 * Wraps raw bytes with no numeric meaning: GetValue shows them as hex text, GetValueAsInt always
 * returns 0, and the multiplier is ignored.
 */
using System.Collections.Generic;
using EvraLix.StringHelper;


namespace EvraLix.Containers
{
    public class MBusDataArrayValue : IMBusValue
    {
        private List<byte> _value;

        public MBusDataArrayValue( List<byte> data )
        {
            // Keeps the caller's list itself, so later changes to that list alter the shown text.
            _value = data;
        }

        public long GetValueAsInt( int valueMultiplier )
        {
            return 0;
        }

        public string GetValue( int valueMultiplier )
        {
            return _value.ToArray( ).ConvertToHexStringWithSpace( );
        }
    }
}
