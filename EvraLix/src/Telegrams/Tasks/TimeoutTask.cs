using System.Threading;
using EvraLix.Containers;

namespace EvraLix.Telegrams.Tasks
{
    /// <summary>
    /// Waits for the answer of a meter: 330 bit times at the meter's baud rate plus 500 ms.
    /// CheckTimeout blocks until the time is up (TimeoutOccurs) or KillTimeout ends the wait;
    /// DeferTimeout starts the wait again, for each received chunk.
    /// </summary>
    public class TimeoutTask
    {
        private const int BitsToWait = 330;
        private const int ExtraMilliseconds = 500;
        private const int DefaultBaudrate = 2400;

        private readonly object _lock = new object();
        private readonly int _timeoutMilliseconds;
        private bool _isKilled;
        private bool _isDeferred;

        public TimeoutTask(Meter meter)
        {
            int baudrate = (meter == null || meter.Baudrate == 0) ? DefaultBaudrate : meter.Baudrate;
            _timeoutMilliseconds = BitsToWait * 1000 / baudrate + ExtraMilliseconds;
        }

        public bool TimeoutOccurs { get; private set; }

        public void CheckTimeout()
        {
            lock (_lock)
            {
                while (!_isKilled)
                {
                    _isDeferred = false;
                    if (!Monitor.Wait(_lock, _timeoutMilliseconds) && !_isDeferred)
                    {
                        break;
                    }
                }
                TimeoutOccurs = !_isKilled;
            }
        }

        public void KillTimeout()
        {
            lock (_lock)
            {
                _isKilled = true;
                TimeoutOccurs = false;
                Monitor.PulseAll(_lock);
            }
        }

        public void DeferTimeout()
        {
            lock (_lock)
            {
                _isDeferred = true;
                Monitor.PulseAll(_lock);
            }
        }
    }
}
