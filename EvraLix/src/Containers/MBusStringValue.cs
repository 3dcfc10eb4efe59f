/*
 * Wraps a text value: GetValue returns it whatever the multiplier, and GetValueAsInt always
 * returns 0.
 */
namespace EvraLix.Containers
{
    public class MBusStringValue : IMBusValue
    {
        private string _value;

        public MBusStringValue( string value )
        {
            _value = value;
        }

        public long GetValueAsInt( int valueMultiplier )
        {
            return 0;
        }

        public string GetValue( int valueMultiplier )
        {
            return _value;
        }
    }
}
