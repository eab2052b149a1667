/*
 * Reads an EnergyPlus weather file: comma-separated with a '.' decimal marker, header values at
 * fixed row indices, and data from row 8 on. The header methods fill weatherData and set leapYear
 * and Resolution. SetTimeSeriesData reads those two values, so SetDataPeriods and SetLeapYear must
 * run before it. The time series walks an expected timestamp, nextDate, forward one step per
 * accepted row, and any row that does not match aborts the import. All state lives in instance
 * fields that are reset at the start of Import.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Data.Import;
using RENMENO.EvbeZa.Data.Import.WeatherData;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Common;
using domain_WeatherData = RENMENO.EvbeZa.Domain.ProjectEntities.WeatherData;

namespace EvbeZa.Data.Import.WeatherData
{
    public class EnergyPlusImport : ImportBase<domain_WeatherData, WeatherDataImportParameters>
    {
        private bool leapYear;
        private DateTime nextDate;
        private domain_WeatherData weatherData;
        private IList<double> radiationGlobalHorizontalList;
        private IList<double> tempSurroundingList;
        private CsvOptions options;

        public EnergyPlusImport()
            : base(".epw", "strOrtImportEnergyPlus")
        {
        }

        protected override domain_WeatherData Import(string path, WeatherDataImportParameters parameters)
        {
            leapYear = false;
            // The starting year is not a leap year, so the expected sequence has no 29 February.
            // Only the month, day, hour and minute of nextDate are compared with the file.
            nextDate = "01.01.1900 00:00:00".ParseDE();
            weatherData = new domain_WeatherData();
            weatherData.SourceFile = Path.GetFileName(path);
            weatherData.SourceFormat = WeatherDataFormat.EPW;
            weatherData.ScaleFactor = 1;
            weatherData.TimeAdjust = -0.5;

            radiationGlobalHorizontalList = new List<double>();
            tempSurroundingList = new List<double>();

            options = new CsvOptions();
            options.DecimalMarker = '.';
            options.Delimiter = ',';
            
            try
            {
                using (var stream = new StreamReader(path))
                {
                    // Row indices count only non-empty lines, because CsvParser drops blank lines.
                    string[][] csvData = CsvParser.Parse(stream.ReadToEnd(), options);

                    SetDescription(csvData);
                    SetDataPeriods(csvData);
                    SetLocationData(csvData);
                    // This must precede SetTimeSeriesData, which skips leap-day rows only when
                    // leapYear is true.
                    SetLeapYear(csvData);
                    SetTimeSeriesData(csvData, 8);

                }
            }
            catch (ImportException ex)
            {
                // An ImportException from a helper keeps its own message, such as the
                // missing-timestamp text. Any other error, like an index past the end of a short
                // row, becomes the generic format error.
                throw ex;
            }
            catch
            {
                 throw new ImportException("Weather file has the wrong format");
            }

            weatherData.TempSurrounding = tempSurroundingList.ToArray();
            weatherData.RadiationGlobalHorizontal = radiationGlobalHorizontalList.ToArray();

            WeatherDataTools.CheckWeatherData(weatherData);
            return weatherData;
        }

        private void SetDataPeriods(string[][] csvData)
        {
            int line = 7;
            //DATA PERIODS,1,1,Data,Sunday, 1/ 1,12/31
            if (csvData[line].Length != 7)
            {
                throw new ImportException("Weather file has the wrong format");
            }
            // Field 2 is read as records per hour: 4 gives 60 / 4 = 15-minute resolution and 1
            // gives 60. A value that doesn't divide 60, such as 7, truncates to 8.
            if (WeatherDataTools.ToInt32(csvData[line][2], options.ThousandSeparator) != 0)
            {
                weatherData.Resolution = 60 / WeatherDataTools.ToInt32(csvData[line][2], options.ThousandSeparator);
            }
            else
            {
                // A field of 0 maps to 1 minute, which avoids a division by zero. CheckWeatherData
                // then expects 60 × 24 × 365 = 525600 rows.
                weatherData.Resolution = 1;
            }

            if (WeatherDataTools.ToInt32(csvData[line][1], options.ThousandSeparator) >= 1
                && WeatherDataTools.ToInt32(csvData[line][2], options.ThousandSeparator) >= 1
                && csvData[line][2].ToString() == "1/1"
                && csvData[line][2].ToString() == "12/31")
            {
                throw new ImportException("Weather file has the wrong format.");
            }

        }

        private void SetLeapYear(string[][] csvData)
        {
            int line = 4;

            //	LEAP YEAR OBSERVED,No

            if (csvData[line].Length != 5)
            {
                throw new ImportException("Weather file has the wrong format");
            }

            // Any value other than "No" or "Yes" leaves leapYear false. The row must have exactly
            // five fields.
            if (csvData[line][1] == "No")
            {
                leapYear = false;
                return;
            }

            if (csvData[line][1] == "Yes")
            {
                leapYear = true;
            }
        }

        private void SetLocationData(string[][] csvData)
        {
            //LOCATION,KANSAS CITY-WSO,KS    ,USA,TMY3   ,724500,   39.12,  -94.60,  -6.0,     306
            //DESIGN CONDITIONS,0
            //TYPICAL/EXTREME PERIODS,0
            //GROUND TEMPERATURES,0
            //HOLIDAYS/DAYLIGHT SAVINGS,No,0,0,0

            int line = 0;
            // Row 0 must have exactly ten fields. Columns 6, 7 and 8 supply latitude, longitude
            // and time zone.
            if (csvData[line].Length != 10)
            {
                throw new ImportException("Weather file has the wrong format");
            }

            weatherData.Reference = csvData[line][1];                        
            weatherData.Latitude = WeatherDataTools.ToDouble(csvData[line][6], options.DecimalMarker);
            weatherData.Longitude = WeatherDataTools.ToDouble(csvData[line][7], options.DecimalMarker);
            weatherData.TimeZone = WeatherDataTools.ToDouble(csvData[line][8], options.DecimalMarker);
        }

        private void SetDescription(string[][] csvData)
        {
            //DATA SOURCE AND USER COMMENTS
            //DESIGN CONDITIONS,1,Climate Design Data 2009 ASHRAE Handbook,Heating,1,-17,2.5,
            
            int line = 5;
            // A file with fewer than six rows throws IndexOutOfRangeException at csvData[line],
            // which Import maps to the generic format error.
            if (csvData.Length == 0 || csvData[line].Length != 2)
            {
                throw new ImportException("Weather file has the wrong format");
            }
            
            weatherData.Description = csvData[line][1];
        }

        private void SetTimeSeriesData(string[][] csvData, int startRow)
        {
            //2010,1,1,1,60,A7A7A7A7*0?0?0*0?0?0?0?3*0?0?0.0,-25.5,-28.5,88,101326,0,0,0,0,150,10.1,0,10.2,0.0,0.0,88,358,6.696,0,0,9999,8,1,0,130,7.20,69,0.086,0.0,0.000,0.0010,240,0.0
            int cleanedMinute;

            // The first data row needs at least 32 fields. Later rows are indexed only up to field
            // 13.
            if (csvData[startRow].Length < 32)
            {
                throw new ImportException("Weather file has the wrong format");
            }

            var totalLines = csvData.Count();
            for (int line = startRow; line < totalLines; line++)
            {
                // Fields 1 to 4 are month, day, hour and minute. Leap-day rows are skipped before
                // the comparison, so they neither advance nextDate nor cause a mismatch.
                if (leapYear && WeatherDataTools.ToInt32(csvData[line][2], options.ThousandSeparator) == 29 && WeatherDataTools.ToInt32(csvData[line][1], options.ThousandSeparator) == 2)
                {
                    //Schaltjahr  29.02 ignorieren
                    continue;
                }
                // The data stamps each row with the end of its step (minute 60 ends the hour); it
                // is mapped to the start of the step to match nextDate.
                if (WeatherDataTools.ToInt32(csvData[line][4], options.ThousandSeparator) == 60)
                {
                    cleanedMinute = 60 - weatherData.Resolution;
                }
                else
                {
                    // At 15-minute resolution, minute 15 maps to 0 and minute 30 maps to 15. At
                    // 60-minute resolution, minutes other than 60 stay unchanged.
                    cleanedMinute = WeatherDataTools.ToInt32(csvData[line][4], options.ThousandSeparator) - (weatherData.Resolution < 60 ? weatherData.Resolution : 0);
                }
                // The hour field is one-based, so hour 1 matches nextDate at 00:xx. Each row must
                // be exactly the next expected step, so a gap, duplicate or reordered row throws.
                if (WeatherDataTools.ToInt32(csvData[line][2], options.ThousandSeparator) == nextDate.Day
                    && WeatherDataTools.ToInt32(csvData[line][1], options.ThousandSeparator) == nextDate.Month
                    && WeatherDataTools.ToInt32(csvData[line][3], options.ThousandSeparator) == nextDate.Hour + 1
                    && cleanedMinute == nextDate.Minute)
                {
                    // Field 13 is scaled by the number of steps per hour, for example × 4 at 15
                    // minutes. Field 6 becomes the temperature.
                    radiationGlobalHorizontalList.Add(WeatherDataTools.ToDouble(csvData[line][13], options.DecimalMarker) * 60 / weatherData.Resolution);
                    tempSurroundingList.Add(WeatherDataTools.ToDouble(csvData[line][6], options.DecimalMarker));                    
                    nextDate = nextDate.AddMinutes(weatherData.Resolution);
                }
                else
                {
                    // The message shows the expected timestamp with a one-based hour, matching the
                    // file's convention.
                    throw new ImportException(string.Format("Missing data for the time {0} at {1}:{2}", nextDate.ToString("dd.MM"), (nextDate.Hour + 1).ToString("00"), nextDate.Minute.ToString("00")));
                }
            }
        }
    }
}
