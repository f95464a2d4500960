/*
 * Works out when a stored schedule should next run, given a UTC moment. A Scheduler holds one
 * ScheduleDefinition and only reads it. GetNextExecutionDate first turns disabled, expired or
 * used-up schedules into a far-future sentinel date. It then picks a daily, weekly, weekdays,
 * monthly or one-time calculation by frequency id, and each of those works only from the
 * definition and the passed date.
 */
using Torrador.Healthcare.Spark.Common;
using Torrador.Healthcare.Spark.Entities.CustomEntities;

namespace Torrador.Healthcare.Spark.Business
{
    /// <summary>
    /// This class calculates next execution date, for a given schedule definition.
    /// </summary>
    internal class Scheduler
    {
        /// <summary>
        /// The ScheduleType of a report that is scheduled (ScheduleType.Auto).
        /// </summary>
        internal const short Yes = (short)ScheduleType.Auto;

        private ScheduleDefinition scheduleDefinition;

        public Scheduler(ScheduleDefinition scheduleDefinition)
        {
            this.scheduleDefinition = scheduleDefinition;
        }

        /// <summary>
        /// Next execution of the schedule as per schedule definition, with respect to provided date.
        /// </summary>
        /// <param name="fromDateUTC">Date to calculate next execution from</param>
        public System.DateTime GetNextExecutionDate(System.DateTime fromDateUTC)
        {
            if (!this.scheduleDefinition.IsEnabled)
            {
                return Constants.DateTimeMaxValue;
            }

            // A null end date means the schedule never expires; otherwise any moment after it
            // yields the sentinel.
            if (this.scheduleDefinition.EndDate != null && fromDateUTC > this.scheduleDefinition.EndDate)
            {
                return Constants.DateTimeMaxValue.Date;
            }

            // The run cap applies only when a positive limit is set, so a null or zero limit means
            // unlimited. With a limit of 5, the fifth completed run stops further dates.
            if (this.scheduleDefinition.AllowedNoOfOccurrances != null
                    && this.scheduleDefinition.AllowedNoOfOccurrances.Value > 0
                    && this.scheduleDefinition.NumOfExecutions >= this.scheduleDefinition.AllowedNoOfOccurrances.Value)
            {
                return Constants.DateTimeMaxValue.Date;
            }

            // Ids 1 to 4 select daily, weekly, monthly and one-time; any other id yields the
            // sentinel.
            switch (this.scheduleDefinition.ScheduleFrequencyId)
            {
                case 1:
                    return NextExecutionForDaily(fromDateUTC);
                case 2:
                    return NextExecutionForWeeklyMultiDays(fromDateUTC);
                case 3:
                    return NextExecutionForMonthly(fromDateUTC);
                case 4:
                    return NextExecutionForOneTimeOnly();
                default:
                    return Constants.DateTimeMaxValue.Date;
            }
        }

        private System.DateTime NextExecutionForOneTimeOnly()
        {
            // The result ignores fromDateUTC and keeps only the calendar day of the start date.
            return this.scheduleDefinition.StartDate.Date;
        }

        private System.DateTime NextExecutionForDaily(System.DateTime fromDateUTC)
        {
            // Without a positive interval there is no step to add, so the schedule never runs.
            if (this.scheduleDefinition.DailyInterval == null || this.scheduleDefinition.DailyInterval == 0)
            {
                return Constants.DateTimeMaxValue.Date;
            }

            // An exact match with the start moment is the first run and is returned unchanged.
            if (this.scheduleDefinition.StartDate == fromDateUTC)
            {
                return fromDateUTC;
            }

            fromDateUTC = fromDateUTC.AddHours(-1); // Last match should fall within the timespan.
            // The day span is split by OccuranceCount. With interval 1 and count 2 the step is 12
            // hours, so 10:00 becomes 09:00 and then 21:00, which is 11 hours after the input.
            return fromDateUTC.AddHours((this.scheduleDefinition.DailyInterval.Value * 24d) / this.scheduleDefinition.OccuranceCount);
        }

        private System.DateTime NextExecutionForWeeklyMultiDays(System.DateTime fromDateUTC)
        {
            // An interval above 1 means every N weeks from the given date, and the selected
            // weekdays are then ignored.
            if (this.scheduleDefinition.DailyInterval != null && this.scheduleDefinition.DailyInterval > 1)
            {
                return NextExecutionForWeekly(fromDateUTC);
            }

            // Indexed by DayOfWeek, where Sunday is 0; a null flag counts as not selected.
            var weekdays = new bool[7];
            weekdays[(int)System.DayOfWeek.Sunday] = scheduleDefinition.DaysOfWeek.Sunday == null || !scheduleDefinition.DaysOfWeek.Sunday.Value ? false : true;
            weekdays[(int)System.DayOfWeek.Monday] = scheduleDefinition.DaysOfWeek.Monday == null || !scheduleDefinition.DaysOfWeek.Monday.Value ? false : true;
            weekdays[(int)System.DayOfWeek.Tuesday] = scheduleDefinition.DaysOfWeek.Tuesday == null || !scheduleDefinition.DaysOfWeek.Tuesday.Value ? false : true;
            weekdays[(int)System.DayOfWeek.Wednesday] = scheduleDefinition.DaysOfWeek.Wednesday == null || !scheduleDefinition.DaysOfWeek.Wednesday.Value ? false : true;
            weekdays[(int)System.DayOfWeek.Thursday] = scheduleDefinition.DaysOfWeek.Thursday == null || !scheduleDefinition.DaysOfWeek.Thursday.Value ? false : true;
            weekdays[(int)System.DayOfWeek.Friday] = scheduleDefinition.DaysOfWeek.Friday == null || !scheduleDefinition.DaysOfWeek.Friday.Value ? false : true;
            weekdays[(int)System.DayOfWeek.Saturday] = scheduleDefinition.DaysOfWeek.Saturday == null || !scheduleDefinition.DaysOfWeek.Saturday.Value ? false : true;

            // Checks seven days starting with the given day itself and keeps its time of day. From
            // a Wednesday with only Friday selected, the result is two days later. With no day
            // selected, the sentinel is returned.
            for (int i = 0; i <= 6; i++)
            {
                if (weekdays[(int)fromDateUTC.DayOfWeek])
                {
                    return fromDateUTC;
                }

                fromDateUTC = fromDateUTC.AddDays(1);
            }

            return Constants.DateTimeMaxValue.Date;
        }

        private System.DateTime NextExecutionForWeekly(System.DateTime fromDateUTC)
        {
            if (this.scheduleDefinition.StartDate.Date == fromDateUTC.Date)
            {
                return fromDateUTC;
            }

            fromDateUTC = fromDateUTC.AddDays(-1); // Last match should fall within the span of a day.
            // With interval 2, a Monday steps back to Sunday and then forward 14 days, giving the
            // Sunday 13 days after the input.
            return fromDateUTC.AddDays(this.scheduleDefinition.DailyInterval.Value * 7);
        }

        private System.DateTime NextExecutionForMonthly(System.DateTime fromDateUTC)
        {
            if (this.scheduleDefinition.StartDate.Date == fromDateUTC.Date)
            {
                return fromDateUTC;
            }

            fromDateUTC = fromDateUTC.AddDays(-1); // Last match should fall within the span of a day.
            // The interval counts months here. With interval 1, March 15 gives April 14. AddMonths
            // clamps to the month's end, so January 31 gives February 28 or 29.
            return fromDateUTC.AddMonths((int)this.scheduleDefinition.DailyInterval.Value);
        }
    }
}
