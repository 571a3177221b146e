/*
 * Time-based gate: CloseThrottle shuts it for the configured delay and then reopens it, and
 * callers check IsThrottleOpen before acting.
 */
using System;
using System.Threading.Tasks;

namespace Obroria.Utils
{
    public class Throttle
    {
        private bool _isClosed;
        private int _delayInMS;

        public Throttle(TimeSpan timeSpan)
        {
            _delayInMS = (int)timeSpan.TotalMilliseconds;
        }

        public bool IsThrottleOpen()
        {
            return !_isClosed;
        }

        public async Task CloseThrottle()
        {
            // A call made while already closed returns at once without extending the delay.
            if (!_isClosed)
            {
                _isClosed = true;
                await Task.Delay(_delayInMS);
                _isClosed = false;
            }
        }
    }
}
