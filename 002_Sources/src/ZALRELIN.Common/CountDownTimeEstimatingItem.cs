/*
 * Estimates progress as a pure countdown from a fixed expected duration instead of measuring real
 * work. Percent and RemainingTime come from wall-clock time elapsed since Start, and
 * UpdateProgress only counts calls. Call Start first: until then RemainingTime returns the initial
 * estimate and Percent returns 0. Stop forces 100 percent and a zero remaining time.
 */
using System;

namespace ZALRELIN.Common
{
    public class CountDownTimeEstimatingItem : ITimeEstimatingItem
    {
		public CountDownTimeEstimatingItem(TimeSpan remainingTime)
		{
			this.remainingTime = remainingTime;
		}

		/// <summary>
		/// Expected duration is total divided by speed plus the amendment, e.g. total 300 at speed
		/// 10 with a 5 s amendment gives 35 s; a speed of 0 or less leaves remainingTime at
		/// TimeSpan.MaxValue.
		/// </summary>
		public CountDownTimeEstimatingItem(double total, double sampleSpeed, TimeSpan amendmentTime)
		{
			if (sampleSpeed > 0)
			{

				remainingTime = TimeSpan.FromSeconds(total / sampleSpeed) + amendmentTime;
			}
		}

        public void Start(DateTime startTime)
        {
            this.startTime = startTime;
        }

        public void Start()
        {
            this.startTime = DateTime.Now;
        }

		public void Stop()
		{
			stopTime = DateTime.Now;
			remainingTime = TimeSpan.Zero;
		}

		void Update()
        {
			DateTime now = DateTime.Now;

			// Counts only between Start and Stop, using default(DateTime) as the not-started and
			// not-stopped marker; the percent argument is never used.
			if (stopTime == default(DateTime) && startTime != default(DateTime))
			{
				++updateCount;
				updateTime = now;
			}
        }

        public void UpdateProgress(double percent)
        {
			Update();
        }

        public double Percent
        {
            get
            {
                if (stopTime != default(DateTime))
                {
                    return 100.0;
                }
                if (startTime != default(DateTime) && remainingTime.Ticks > 0L)
                {
                    TimeSpan elapsedTime = DateTime.Now - startTime;
					// Not capped below Stop: with a 30 s estimate, 15 s elapsed gives 50 and 45 s
					// elapsed gives 150.
					return elapsedTime.TotalSeconds / remainingTime.TotalSeconds * 100.0;
                }
				return 0.0;
            }
        }

        public TimeSpan ElapsedTime
        {
            get
            {
                if (startTime != default(DateTime))
                {
                    return DateTime.Now - startTime;
                }
				return TimeSpan.Zero;
            }
        }

        public TimeSpan RemainingTime
        {
            get
            {
                if (startTime != default(DateTime))
                {
                    // Subtracts elapsed time from the fixed estimate and clamps at zero, so a 30 s
                    // estimate read after 40 s returns zero rather than a negative span.
                    TimeSpan t = remainingTime - (DateTime.Now - startTime);
                    if (t < TimeSpan.Zero)
                    {
                        t = TimeSpan.Zero;
                    }
                    return t;
                }
                return remainingTime;
            }
        }

		readonly object syncRoot = new object();
        int updateCount;
		DateTime startTime;
		DateTime stopTime;
		DateTime updateTime;
        TimeSpan updateInterval = TimeSpan.FromSeconds(3.0);
		TimeSpan remainingTime = TimeSpan.MaxValue;
	}
}
