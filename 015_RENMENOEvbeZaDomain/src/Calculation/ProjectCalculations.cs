/*
 * Static helpers that derive three cell temperatures from site temperatures and turn a time offset
 * into a longitude correction in degrees.
 */
namespace RENMENO.EvbeZa.Domain.Calculation
{
    public static class ProjectCalculations
    {
        public static double[] CalcCellTemperature(double tempLocMin, double tempLocDesign, double tempLocMax, double installationTemp)
        {
            var cellTemps = new double[3];
            cellTemps[0] = tempLocMin;
            // The design case adds 80% of the installation term. For example, design 25 with
            // installation 30 gives 25 + 24 = 49.
            cellTemps[1] = tempLocDesign + 0.8 * installationTemp;
            cellTemps[2] = tempLocMax + installationTemp;

            return cellTemps;
        }

        //align to UTC
        public static double CalcLongitudeAdjustMin(int timeZone, double timeAdjustMin)
        {
            // Minutes are converted to hours first, so 90 becomes 1.5.
            return CalcLongitudeAdjust(timeZone, timeAdjustMin / 60);
        }

        //align to UTC
        public static double CalcLongitudeAdjust(int timeZone, double timeAdjustHour)
        {
            // Each hour is 15 degrees. For example, timeZone 1 with 0.5 hours gives 15 * (0.5 - 1)
            // = -7.5.
            return 15 * (timeAdjustHour - timeZone);
        }
    }
}
