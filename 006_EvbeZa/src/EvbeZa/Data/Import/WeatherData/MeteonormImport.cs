/*
 * Reads a tab-separated hourly Meteonorm file with no header into WeatherData. Every row supplies
 * column 4 as radiation and column 9 as temperature. Column 3 must count up from 1 in step with
 * the row index, so a missing or extra hour aborts the import. Resolution is fixed at 60 minutes
 * and TimeZone comes from the local machine. CheckWeatherData then requires exactly 8760 rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Data.Import;
using RENMENO.EvbeZa.Data.Import.WeatherData;
using RENMENO.EvbeZa.Contracts.Types;
using domain_WeatherData = RENMENO.EvbeZa.Domain.ProjectEntities.WeatherData;


namespace EvbeZa.Data.Import.WeatherData
{
    public class MeteonormImport : ImportBase<domain_WeatherData, WeatherDataImportParameters>
    {
        private CsvOptions options;
        private IList<double> radiationGlobalHorizontalList;
        private IList<double> tempSurroundingList;
        private domain_WeatherData weatherData;

        public MeteonormImport()
            : base(".dat", "strOrtImportMeteonorm")
        {
        }

        protected override domain_WeatherData Import(string path, WeatherDataImportParameters parameters)
        {
            weatherData = new domain_WeatherData();
            weatherData.SourceFile = Path.GetFileName(path);
            weatherData.SourceFormat = WeatherDataFormat.Meteonorm;
            weatherData.Resolution = 60;
            weatherData.ScaleFactor = 1;
            weatherData.TimeZone = TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes / 60;

            radiationGlobalHorizontalList = new List<double>();
            tempSurroundingList = new List<double>();

            options = new CsvOptions();
            options.DecimalMarker = '.';
            options.Delimiter = '\t';
            // With ',' as the thousands separator, ToInt32 parses with en-US rules.
            options.ThousandSeparator = ',';

            try
            {
                using (var stream = new StreamReader(path))
                {
                    string[][] csvData = CsvParser.Parse(stream.ReadToEnd(), options);
                    SetTimeSeriesData(csvData, 0);
                }
            }
            catch (ImportException ex)
            {
                // Missing-data errors keep their message. Other failures, such as a row too short
                // for column 9, become the generic error.
                throw ex;
            }
            catch
            {
                throw new ImportException("Weather file has the wrong format");
            }

            weatherData.RadiationGlobalHorizontal = radiationGlobalHorizontalList.ToArray();
            weatherData.TempSurrounding = tempSurroundingList.ToArray();

            WeatherDataTools.CheckWeatherData(weatherData);
            return weatherData;
        }

        private void SetTimeSeriesData(string[][] csvData, int startRow)
        {
            //Tzz=-1 Jd Mo Tg St Min B_h0 B_i0 B_in D_h0 TRY TK R963 RH NNW FF N WW E_Ttot 

            if (csvData.Length == 0 || csvData[startRow].Length != 10)
            {
                throw new ImportException("Weather file has the wrong format");
            }

            var contentRows = csvData.Count();
            for (int i = startRow; i < contentRows; i++)
            {
                //set radiation values
                if (WeatherDataTools.ToInt32(csvData[i][3], options.ThousandSeparator) == i + 1)
                {
                    radiationGlobalHorizontalList.Add(WeatherDataTools.ToDouble(csvData[i][4], options.DecimalMarker));
                    tempSurroundingList.Add(WeatherDataTools.ToDouble(csvData[i][9], options.DecimalMarker));
                }
                else
                {
                    throw new ImportException(string.Format("Missing data for the time {0}", i + 1));
                }
            }
        }
    }
}
