/*
 * Reads hourly weather data from a delimited text file into WeatherData, taking radiation from
 * column 0 and temperature from column 1 of each data row. A first row with exactly six fields is
 * treated as a metadata header. Import resets the instance fields on each call, then SetMetaData
 * and SetTimeSeriesData fill the shared weatherData object and lists in order. CheckWeatherData
 * validates the finished result.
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
    public class CsvImport : ImportBase<domain_WeatherData, WeatherDataImportParameters>
    {
        private IList<double> radiationGlobalHorizontalList;
        private IList<double> tempSurroundingList;
        private domain_WeatherData weatherData;
        private CsvOptions options;

        public CsvImport()
            : base(".csv", "strOrtImportCSV")
        {
        }

        protected override domain_WeatherData Import(string path, WeatherDataImportParameters parameters)
        {
            weatherData = new domain_WeatherData();
            weatherData.SourceFile = Path.GetFileName(path);
            weatherData.SourceFormat = WeatherDataFormat.CSV;
            weatherData.ScaleFactor = 1;
            // The local machine's standard UTC offset in hours, for example 60 minutes becomes
            // 1.0. SetMetaData overwrites it when the file has a header.
            weatherData.TimeZone = TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes / 60; ;
            weatherData.Resolution = 60;

            radiationGlobalHorizontalList = new List<double>();
            tempSurroundingList = new List<double>();

            try
            {
                // If analysis with 2 throws InvalidDataException, it is retried once with 6. Other
                // exceptions propagate unchanged, since this sits outside the wrapping catch
                // below.
                options = CsvAnalyzer.Analyze(path, 2);
            }
            catch (System.IO.InvalidDataException)
            {
                options = CsvAnalyzer.Analyze(path, 6);
            }

            try
            {
                using (var stream = new StreamReader(path))
                {
                    string[][] csvData = CsvParser.Parse(stream.ReadToEnd(), options);

                    // The header decides where the data starts: row 1 after a header, row 0
                    // otherwise. An empty file throws on csvData[0], which the catch below turns
                    // into the generic error.
                    if (csvData[0].Length == 6)
                    {
                        //File has MetaData
                        SetMetaData(csvData);
                        SetTimeSeriesData(csvData, 1);
                    }
                    else
                    {
                        SetTimeSeriesData(csvData, 0);
                    }
                }
            }
            catch
            {
                // The bare catch also catches ImportException from the helpers, so every parsing
                // failure surfaces with this single message.
                throw new ImportException("Weather file has the wrong format");
            }
            weatherData.TempSurrounding = tempSurroundingList.ToArray();
            weatherData.RadiationGlobalHorizontal = radiationGlobalHorizontalList.ToArray();

            // This runs outside the try, so its specific messages reach the caller. At 60-minute
            // resolution the file must have exactly 8760 data rows.
            WeatherDataTools.CheckWeatherData(weatherData);
            return weatherData;
        }

        private void SetMetaData(string[][] csvData)
        {
            if (csvData[0].Length != 6)
            {
                throw new ImportException("Weather file has the wrong format");
            }
            weatherData.Reference = csvData[0][0].ToString().Replace("\"", "");
            weatherData.Description = csvData[0][1].Replace("\"", "");
            // Here column 2 is longitude and column 3 is latitude.
            weatherData.Longitude = WeatherDataTools.ToDouble(csvData[0][2], options.DecimalMarker);
            weatherData.Latitude = WeatherDataTools.ToDouble(csvData[0][3], options.DecimalMarker);
            weatherData.TimeZone = WeatherDataTools.ToDouble(csvData[0][4], options.DecimalMarker);
            weatherData.TimeAdjust = WeatherDataTools.ToDouble(csvData[0][5], options.DecimalMarker);
        }

        private void SetTimeSeriesData(string[][] csvData, int startRow)
        {
            // Only the start row's width is checked. A later row with fewer than two fields throws
            // IndexOutOfRangeException, which Import maps to the generic error. Cells that don't
            // parse become 0 rather than throwing.
            if (csvData[startRow].Length < 2)
            {
                throw new ImportException("Weather file has the wrong format");
            }

            var contentRows = csvData.Count();
            for (int i = startRow; i < contentRows; i++)
            {
                //set radiation values
                radiationGlobalHorizontalList.Add(WeatherDataTools.ToDouble(csvData[i][0], options.DecimalMarker));
                tempSurroundingList.Add(WeatherDataTools.ToDouble(csvData[i][1], options.DecimalMarker));
            }
        }
    }

    public struct WeatherDataImportParameters
    {
    }
}
