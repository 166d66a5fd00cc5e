using System;
using System.Collections.Generic;

namespace ReputationLib
{
    /// <summary>
    /// The site's point categories. pts_All is the member's total over all the others.
    /// </summary>
    public enum RepCategory
    {
        None,
        XP,
        Muscial,
        Entertainment,
        Intellectual,
        CC,
        Sports,
        Lifesupport,
        Performances,
        pts_All
    }

    /// <summary>
    /// The periods of the earned-points panel; their names are shown as they are.
    /// </summary>
    public enum RepPeriod
    {
        Today,
        Week,
        Month,
        Year
    }

    /// <summary>
    /// The Name of each chart control, used by RepChartCollection.GetChartByName.
    /// </summary>
    public enum ChartNames
    {
        ChartAccumulatedByDay,
        ChartCurrentTrack,
        Overall,
        Accumulated
    }

    /// <summary>
    /// The categories a chart draws.
    /// </summary>
    public class DisplayCategories : List<RepCategory>
    {
    }

    public delegate void NoDataEventHandler(object sender, EventArgs e);

    public class ScrapeEventArgs : EventArgs
    {
        public ScrapeEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public static class DateTimeExtensions
    {
        /// <summary>
        /// The date of the Sunday that starts the week of this value.
        /// </summary>
        public static DateTime WeekStartDate(this DateTime value)
        {
            return value.Date.AddDays(-(int)value.DayOfWeek);
        }

        /// <summary>
        /// True when the value lies from 'from' to 'to', both ends included; with datesOnly the
        /// times of day are left out of the comparison.
        /// </summary>
        public static bool Between(this DateTime value, DateTime from, DateTime to, bool datesOnly)
        {
            if (datesOnly)
            {
                value = value.Date;
                from = from.Date;
                to = to.Date;
            }
            return value >= from && value <= to;
        }
    }
}
