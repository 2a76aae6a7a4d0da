using System;

namespace Seltezo.Controls.DateTimePicker
{
    /// <summary>
    /// Keeps a time on the picker's step: rounds a time to the nearest step and moves a spun time
    /// one whole step.
    /// </summary>
    class BratevioTimeIncrement
    {
        public BratevioTimeIncrement(BratevioIncrementValues incrementBy)
        {
            this.IncrementBy = incrementBy;
        }

        /// <summary>
        /// The step in minutes.
        /// </summary>
        public BratevioIncrementValues IncrementBy { get; set; }

        private long StepTicks
        {
            get { return (int)this.IncrementBy * TimeSpan.TicksPerMinute; }
        }

        /// <summary>
        /// Rounds to the nearest whole step counted in minutes of the day, halfway up, with no
        /// seconds left. Step 15: 10:07:29 gives 10:00, 23:53 gives 00:00 of the next day.
        /// </summary>
        public DateTime DateTimeNowRound(DateTime dateTime)
        {
            long steps = (dateTime.TimeOfDay.Ticks + this.StepTicks / 2) / this.StepTicks;
            return dateTime.Date.AddTicks(steps * this.StepTicks);
        }

        /// <summary>
        /// A time one minute after oldTime (the minutes spun up) gives oldTime plus one step, one
        /// minute before gives oldTime less one step, and any other change is rounded. The result
        /// lies on newTime's date and is also stored in oldTime.
        /// </summary>
        public DateTime IncrementTime(DateTime newTime, ref DateTime oldTime)
        {
            TimeSpan change = newTime.TimeOfDay - oldTime.TimeOfDay;
            if (change == TimeSpan.FromMinutes(1) || change == TimeSpan.FromMinutes(-1))
            {
                long time = oldTime.TimeOfDay.Ticks + Math.Sign(change.Ticks) * this.StepTicks + TimeSpan.TicksPerDay;
                oldTime = newTime.Date.AddTicks(time % TimeSpan.TicksPerDay);
            }
            else
            {
                oldTime = this.DateTimeNowRound(newTime);
            }
            return oldTime;
        }
    }
}
