/*
 * Paces the caller to the rate of stream timestamps. Each call sleeps for as long as the timestamp
 * has advanced beyond the wall-clock time elapsed since the previous call. The difference is
 * treated as milliseconds.
 */
using System.Threading;

namespace Calnevio.Decoder.StreamNormalized
{
    public class StreamSchedule
    {
        private long _prevTs;
        private System.DateTime _prevDt;
        public StreamSchedule()
        {
            _prevTs = 0L;
        }

        public void Schedule(long timeStamp)
        {
            // Zero timestamps are ignored entirely and do not move the baseline.
            if (timeStamp == 0)
            {
                return;
            }

            System.DateTime now = System.DateTime.Now;

            // A zero _prevTs marks that no baseline exists yet. The first timestamp only records
            // it, without sleeping.
            if (_prevTs == 0L)
            {
                _prevTs = timeStamp;
                _prevDt = now;
            }
            else
            {
                long diffTs = timeStamp - _prevTs;
                long diffNowMs = (long)now.Subtract(_prevDt).TotalMilliseconds;

                if (diffTs > diffNowMs)
                {
                    // Timestamps 1000 then 1040, with 15 ms elapsed, give a sleep of 25 ms. A gap
                    // over 100 ms sleeps 0, so a jump in timestamps does not stall the caller.
                    int diff = (int)(diffTs - diffNowMs);
                    if (diff < 0 || diff > 100)
                    {
                        diff = 0;
                    }
                    Thread.Sleep(diff);
                    // The baseline time is taken after the sleep, so the sleep is not counted as
                    // lateness on the next call.
                    now = System.DateTime.Now;
                }

                _prevTs = timeStamp;
                _prevDt = now;
            }
        }
    }
}
