using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Helper methods for working with DateTime values.
    /// </summary>
    public static class DateTimeTools
    {
        /// <summary>
        /// Get a nullable datetime object from a non-nullable datetime when the
        /// non-nullable datetime has value DateTime.MinValue
        /// </summary>
        /// <param name="notNullableDateTime">The not nullable date time.</param>
        /// <returns></returns>
        public static DateTime? GetNullableFromDateTime(DateTime notNullableDateTime)
        {
            // DateTime.MinValue marks "no date", as ToDateTime returns it for unparsable input; no
            // DateTime is smaller, so this is true only for MinValue itself.
            if (notNullableDateTime <= DateTime.MinValue)
            {
                return null;
            }

            return notNullableDateTime;
        }

        /// <summary>
        /// Gets a datetime with the current year, month and day, but a time of 00:00:00.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static DateTime GetCurrentOrPreviousMidnight(DateTime value)
        {
            return new DateTime(value.Year, value.Month, value.Day, 0, 0, 0, 0);
        }

        /// <summary>
        /// Gets a datetime with the next year, month and day, but a time of 00:00:00.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static DateTime GetNextMidnight(DateTime value)
        {
            // AddDays(1) throws ArgumentOutOfRangeException when value falls on the last day
            // DateTime can hold.
            return GetCurrentOrPreviousMidnight(value.AddDays(1));
        }

        /// <summary>
        /// Converts to datetime to a datetime with the first second of the day.
        /// </summary>
        /// <param name="theDayWithTime">The day with time.</param>
        /// <returns></returns>
        public static DateTime BeginOfDay(this DateTime theDayWithTime)
        {
            return new DateTime(theDayWithTime.Year, theDayWithTime.Month, theDayWithTime.Day);
        }

        /// <summary>
        /// Converts to datetime to a datetime with the first second of the next day.
        /// </summary>
        public static DateTime BeginOfNextDay(this DateTime theDayWithTime)
        {
            return theDayWithTime.AddDays(1).BeginOfDay();
        }

        /// <summary>
        /// Max the specified self and other.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public static DateTime Max(this DateTime self, DateTime other)
        {
            if (self > other)
            {
                return self;
            }

            return other;
        }

        /// <summary>
        /// Min the specified self and other.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public static DateTime Min(this DateTime self, DateTime other)
        {
            if (self < other)
            {
                return self;
            }

            return other;
        }

        /// <summary>
        /// Gets the beginning of the calendar month for the beginning of the month before the specified date.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <returns></returns>
        public static DateTime GetFirstDateOfPreviousMonth(DateTime startDate)
        {
            // AddMonths clamps the day to the shorter month (31 March gives 28 or 29 February),
            // which does not matter because only year and month are used below.
            var previousMonth = startDate.AddMonths(-1);
            return GetFirstDateOfMonth(previousMonth);
        }

        /// <summary>
        /// Gets the beginning of the calendar month.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <returns></returns>
        public static DateTime GetFirstDateOfMonth(DateTime startDate)
        {
            return new DateTime(startDate.Year, startDate.Month, 1);
        }

        /// <summary>
        /// Gets the last date of the month before the specified startDate.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <returns></returns>
        public static DateTime GetLastDateOfPreviousMonth(DateTime startDate)
        {
            // The day before the 1st of this month, so month lengths and leap years come from the
            // calendar: 15 March 2024 gives 29 February 2024.
            return GetFirstDateOfMonth(startDate).AddDays(-1);
        }

        /// <summary>
        /// Converts an object into a non-nullable DateTime. In case 
        /// no date is found DateTime.MinValue is returned. To get the respective
        /// Nullable, use ToNullableDateTime()
        /// </summary>
        /// <param name="o">The object to convert. Usually, this will be a DateTime already. But strings also work fine</param>
        /// <returns>The converted value or DateTime.MinValue</returns>
        public static DateTime ToDateTime(object o)
        {
            DateTime d;

            // Any object is formatted with ToString and parsed under the current culture, so the
            // same string can give different dates on machines with different regional settings.
            if (o != null && DateTime.TryParse(o.ToString(), out d))
            {
                return d;
            }
            // Null and unparsable input both give MinValue, so callers cannot tell them apart
            // here.
            return DateTime.MinValue;
        }

        /// <summary>
        /// Converts a nullable object into a DateTime?. In case
        /// no date is found, null will be returned
        /// </summary>
        /// <param name="o">Object to convert, typically a datetime or a string (e.g. from xml input)</param>
        /// <returns>Converted object or null</returns>
        public static DateTime? ToNullableDateTime(object o)
        {
            // Null and DBNull give null, but an unparsable non-null value still comes back as
            // DateTime.MinValue, not null.
            if (o != null && o != DBNull.Value)
            {
                return ToDateTime(o);
            }

            return null;
        }

        /// <summary>
        /// Convenience method to check if two datetimes are equal w.r.t. year, month and day but not time
        /// </summary>
        /// <param name="date1">The date1.</param>
        /// <param name="date2">The date2.</param>
        /// <returns>
        ///   <c>true</c> if [is same day] [the specified date1]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSameDay(DateTime date1, DateTime date2)
        {
            // Kind and time of day are ignored, so a UTC and a local value with the same calendar
            // date count as the same day.
            return (date1.Year == date2.Year)
                && (date1.Month == date2.Month)
                && (date1.Day == date2.Day);
        }

        /// <summary>
        /// Convenience method to get a datetime with day equal to inputDateTime but
        /// time equal to 00:00:00
        /// </summary>
        /// <param name="inputDateTime">Source for day</param>
        /// <returns>new DateTime</returns>
        public static DateTime StartOfDay(DateTime inputDateTime)
        {
            DateTime startOfDay = new DateTime(inputDateTime.Year, inputDateTime.Month, inputDateTime.Day, 0, 0, 0);
            return startOfDay;
        }

        /// <summary>
        /// Convenience method to get a datetime with day equal to inputDateTime but
        /// time equal to 23:59:59.999
        /// </summary>
        /// <param name="inputDateTime">Source for day</param>
        /// <returns>new DateTime</returns>
        public static DateTime EndOfDay(DateTime inputDateTime)
        {
            // The last millisecond of the day; a value with ticks after 23:59:59.999 on that day
            // still compares greater than this.
            DateTime endOfDay = new DateTime(inputDateTime.Year, inputDateTime.Month, inputDateTime.Day, 23, 59, 59, 999);
            return endOfDay;
        }

        /// <summary>
        /// Convenience method to get a datetime with day equal to inputDateTime but
        /// time equal to 00:00:00
        /// </summary>
        /// <param name="inputDateTime">Source for day</param>
        /// <returns>new DateTime</returns>
        public static DateTime? StartOfDay(DateTime? inputDateTime)
        {
            if (!inputDateTime.HasValue)
            {
                return null;
            }

            DateTime startOfDay = new DateTime(inputDateTime.Value.Year, inputDateTime.Value.Month, inputDateTime.Value.Day, 0, 0, 0);
            return startOfDay;
        }

        /// <summary>
        /// Convenience method to get a datetime with day equal to inputDateTime but
        /// time equal to 23:59:59.999
        /// </summary>
        /// <param name="inputDateTime">Source for day</param>
        /// <returns>new DateTime</returns>
        public static DateTime? EndOfDay(DateTime? inputDateTime)
        {
            if (!inputDateTime.HasValue)
            {
                return null;
            }

            DateTime endOfDay = new DateTime(inputDateTime.Value.Year, inputDateTime.Value.Month, inputDateTime.Value.Day, 23, 59, 59, 999);
            return endOfDay;
        }

        /// <summary>
        /// Convenience method to check if two datetimes are minute-wise equal, 
        /// i.e. year, month, day, hour and minute are equal 
        /// </summary>
        /// <param name="dateTime1">First date</param>
        /// <param name="dateTime2">Second date</param>
        /// <returns>true if dateTime1 is minute-wise equal to dateTime2</returns>
        public static bool IsMinuteExact(DateTime dateTime1, DateTime dateTime2)
        {
            // Seconds and smaller parts are ignored: 10:15:00 and 10:15:59 on the same day match,
            // 10:15:59 and 10:16:00 do not.
            return (dateTime1.Year == dateTime2.Year)
                && (dateTime1.Month == dateTime2.Month)
                && (dateTime1.Day == dateTime2.Day)
                && (dateTime1.Hour == dateTime2.Hour)
                && (dateTime1.Minute == dateTime2.Minute);
        }

        /// <summary>
        /// Gets the week of year.
        /// </summary>
        /// <param name="inputDateTime">The inputDateTime.</param>
        /// <returns></returns>
        public static int GetWeekOfYear(DateTime inputDateTime)
        {
            // use the calendar of the current culture
            Calendar cal = CultureInfo.CurrentCulture.Calendar;
            // Weeks start on Monday, and week 1 is the first week with at least four days in the
            // new year; 1 January 2021 (a Friday) therefore returns 53.
            return cal.GetWeekOfYear(inputDateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// Gets the last day of week.
        /// </summary>
        /// <param name="inputDateTime">The inputDateTime.</param>
        /// <param name="dayOfWeek">The desired day of week</param>
        /// <returns>DateTime-Object with time 00:00:00 and last desired day of week</returns>
        public static DateTime GetLastDayOfWeek(DateTime inputDateTime, DayOfWeek dayOfWeek)
        {
            // i = 0 checks the input day itself, so a date already on dayOfWeek returns its own
            // date; seven steps back cover every weekday.
            for (int i = 0; i < 8; i++)
            {
                DateTime d = inputDateTime.AddDays((i * -1));
                if (d.DayOfWeek == dayOfWeek)
                {
                    // Date drops the time of day, so the result is always at 00:00:00.
                    return inputDateTime.AddDays((i * -1)).Date;
                }
            }

            return inputDateTime.Date;
        }

        /// <summary>
        /// Gets the last monday.
        /// </summary>
        /// <param name="inputDateTime">The inputDateTime.</param>
        /// <returns></returns>
        public static DateTime GetLastMonday(DateTime inputDateTime)
        {
            return GetLastDayOfWeek(inputDateTime, DayOfWeek.Monday);
        }

        /// <summary>
        /// Gets the select statement date string. This can, for instance, used in combination with the DataColumn.Expression.
        /// </summary>
        /// <param name="inputDateTime">The inputDateTime.</param>
        /// <param name="quote">What to use as quote i.e. Convert to Date or do string comparison?</param>
        /// <returns>A string appropriate for select statements in SQL or .NET</returns>
        public static string GetSQLDateForDataTableSelect(DateTime inputDateTime, string quote)
        {
            // Month comes before day and parts are not zero padded: 9 October 2005 gives quote +
            // "10/9/2005" + quote.
            return quote + inputDateTime.Month.ToString() + "/" + inputDateTime.Day.ToString() + "/" + inputDateTime.Year.ToString() + quote;
        }

        /// <summary>
        /// Parses a German DateTime (09.10.2005 == October 9th 2005)
        /// </summary>
        /// <param name="str">The string to parse into DateTime in German style</param>
        /// <returns>The parsed DateTime</returns>
        public static DateTime ParseDE(this string str)
        {
            // Day comes before month: "09.10.2005" is 9 October 2005. Throws FormatException for
            // unparsable text and ArgumentNullException for null.
            return DateTime.Parse(str, new CultureInfo("de"));
        }

        /// <summary>
        /// Parses an Invariant DateTime (10/09/2005 == October 9th 2005)
        /// </summary>
        /// <param name="str">The string to parse into DateTime in invariant style</param>
        /// <returns>The parsed DateTime</returns>
        public static DateTime ParseInvariant(string str)
        {
            // Month comes before day: "10/09/2005" is 9 October 2005, whatever the current
            // culture.
            return DateTime.Parse(str, CultureInfo.InvariantCulture);
        }
    }
}
