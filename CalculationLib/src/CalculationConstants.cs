/*
 * Shared calendar and unit constants; the year has 365 days, with no leap day.
 */
namespace RENMENO.EvbeZa.CalculationLib
{
    public static class CalculationConstants
    {
        public const int DaysPerYear = 365;
        public const int HoursPerDay = 24;
        public const int MinutesPerHour = 60;
        public const int SecondsPerMinute = 60;
        public const double WATTS_PER_KILOWATT = 1000.0;
    }
}
