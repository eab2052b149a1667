/*
 * Shared helpers for the weather importers: culture-based number parsing, and the plausibility
 * check that every importer runs on its finished WeatherData. CheckWeatherData calls private
 * predicates in a fixed order: value counts, resolution, non-zero content, per-value temperature
 * range, then annual radiation. The first failing predicate throws its own ImportException.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Common;
using EvbeZa.Data.Import;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using domain_WeatherData = RENMENO.EvbeZa.Domain.ProjectEntities.WeatherData;

namespace RENMENO.EvbeZa.Data.Import.WeatherData
{
    public static class WeatherDataTools
    {
        public static double ToDouble(string text, char decimalSeparator)
        {
            string cleanedText;
            double result;

            var cultures = new System.Globalization.CultureInfo[]
            {
                new System.Globalization.CultureInfo("en-US"),
                new System.Globalization.CultureInfo("de-DE")
            };

            cleanedText = text.Replace("\"", "");

            // A '.' marker selects en-US and any other marker selects de-DE. The TryParse result
            // is ignored, so unparseable text yields 0 instead of an exception and surfaces only
            // in later checks.
            if (decimalSeparator == '.')
            {
                double.TryParse(cleanedText, System.Globalization.NumberStyles.AllowLeadingSign
                                             | System.Globalization.NumberStyles.AllowDecimalPoint
                                             | System.Globalization.NumberStyles.AllowThousands, cultures[0].NumberFormat, out result);
            }
            else
            {
                double.TryParse(cleanedText, System.Globalization.NumberStyles.AllowLeadingSign
                                            | System.Globalization.NumberStyles.AllowDecimalPoint
                                            | System.Globalization.NumberStyles.AllowThousands, cultures[1].NumberFormat, out result);
            }

            return DoubleTools.ToDouble(result);
        }

        public static int ToInt32(string text, char thousandSeparator)
        {
            string cleanedText;
            int result;

            var cultures = new System.Globalization.CultureInfo[]
            {
                new System.Globalization.CultureInfo("en-US"),
                new System.Globalization.CultureInfo("de-DE")
            };

            cleanedText = text.Replace("\"", "");

            // Parsing depends on the thousands separator: ',' means en-US, anything else de-DE.
            // Unparseable text yields 0, which the importers' timestamp and counter checks then
            // reject.
            if (thousandSeparator == ',')
            {
                int.TryParse(cleanedText, System.Globalization.NumberStyles.AllowLeadingSign
                                             | System.Globalization.NumberStyles.AllowDecimalPoint
                                             | System.Globalization.NumberStyles.AllowThousands, cultures[0].NumberFormat, out result);
            }
            else
            {
                int.TryParse(cleanedText, System.Globalization.NumberStyles.AllowLeadingSign
                                             | System.Globalization.NumberStyles.AllowDecimalPoint
                                             | System.Globalization.NumberStyles.AllowThousands, cultures[1].NumberFormat, out result);
            }

            return result;
        }

        //check total of annual radiation
        private static bool CheckRadiationGlobalHorizontal(double[] radiationGlobalHorizontal, double minimum, double maximum)
        {
            double sumOfValues = 0;
            double tempRadiationValues;
            double totalOfRadiation;

            foreach (double element in radiationGlobalHorizontal)
            {
                tempRadiationValues = element;
                sumOfValues += tempRadiationValues;
            }

            // The mean per-step value is divided by 1000 and multiplied by 8760 hours. A mean of
            // 200 gives 1752, inside the 500–3000 range. Using the mean keeps the result
            // independent of resolution.
            totalOfRadiation = sumOfValues / radiationGlobalHorizontal.Length / 1000 * 8760;

            if ((totalOfRadiation < minimum) || (totalOfRadiation > maximum))
            {
                return false;
            }

            return true;
        }

        //check temperature range for each point
        private static bool CheckTempSurrounding(double[] tempSurrounding, double minimum, double maximum)
        {
            var values = tempSurrounding;
            double tempTempSurroundingValues;

            foreach (double element in values)
            {
                tempTempSurroundingValues = element;
                // The bounds are inclusive, and the first value outside them fails the whole
                // series.
                if ((tempTempSurroundingValues > maximum) || (tempTempSurroundingValues < minimum))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool CheckTempSurroundingNotZero(double[] tempSurrounding)
        {
            double temp;
            foreach (double element in tempSurrounding)
            {
                temp = element;
                // Returns true as soon as one value is non-zero. An all-zero or empty array
                // returns false.
                if (temp != 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool CheckRadiationGlobalHorizontalNotZero(double[] radiationGlobalHorizontal)
        {
            double temp;
            foreach (double element in radiationGlobalHorizontal)
            {
                temp = element;
                if (temp != 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool CheckDeltaTime(int deltaTime)
        {
            if (deltaTime <= 60)
            {
                return true;
            }

            return false;
        }

        private static bool CheckTempSurroundingCount(double[] tempSurrounding, int deltaTime)
        {
            // The expected count is 60 / deltaTime × 24 × 365: 8760 at 60 minutes and 35040 at 15.
            // With integer division, a deltaTime of 0 throws and any deltaTime above 60 expects
            // zero values.
            if (tempSurrounding.Count() == 60 / deltaTime * 24 * 365)
            {
                return true;
            }

            return false;
        }

        private static bool CheckRadiationGlobalHorizontalCount(double[] radiationGlobalHorizontal, int deltaTime)
        {
            if (radiationGlobalHorizontal.Count() == 60 / deltaTime * 24 * 365)
            {
                return true;
            }

            return false;
        }

        public static void CheckWeatherData(domain_WeatherData weatherData)
        {
            double maxTemperature = 58;
            double minTemperature = -89;
            double maxAnnualRadiation = 3000;
            double minAnnualRadiation = 500;

            // The count checks run before CheckDeltaTime, so a resolution coarser than an hour
            // normally fails here with a count message. They also ensure the radiation mean below
            // never divides by zero.
            if (!CheckRadiationGlobalHorizontalCount(weatherData.RadiationGlobalHorizontal, weatherData.Resolution))
            {
                throw new global::EvbeZa.Data.Import.ImportException("The weather file has not enough horizontal global radiation data.");
            }

            if (!CheckTempSurroundingCount(weatherData.TempSurrounding, weatherData.Resolution))
            {
                throw new global::EvbeZa.Data.Import.ImportException("The weather file has not enough surrounding temperature data.");
            }

            if (!CheckDeltaTime(weatherData.Resolution))
            {
                throw new global::EvbeZa.Data.Import.ImportException("The delta time is larger than a hour");
            }

            if (!CheckRadiationGlobalHorizontalNotZero(weatherData.RadiationGlobalHorizontal))
            {
                throw new global::EvbeZa.Data.Import.ImportException("The weather file has only zero horizontal global radiation data.");
            }

            if (!CheckTempSurroundingNotZero(weatherData.TempSurrounding))
            {
                throw new global::EvbeZa.Data.Import.ImportException("The weather file has only zero surrounding temperature data.");
            }

            if (!CheckTempSurrounding(weatherData.TempSurrounding, minTemperature, maxTemperature))
            {
                throw new global::EvbeZa.Data.Import.ImportException("Surrounding temperature out of range");
            }

            if (!CheckRadiationGlobalHorizontal(weatherData.RadiationGlobalHorizontal, minAnnualRadiation, maxAnnualRadiation))
            {
                throw new global::EvbeZa.Data.Import.ImportException("The annual totals of global radiation is out of range");
            }
        }
    }
}
