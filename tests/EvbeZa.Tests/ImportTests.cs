/*
 * Tests FileImporter on weather files in CSV, EPW and .dat form and on consumption load profiles
 * in CSV. xUnit makes a new instance per test, so each test writes synthetic files into its own
 * temporary folder, created in the constructor and deleted in Dispose. The data come from Rad and
 * Temp, so imported values can be checked exactly. Tests cover series length, resolution, header
 * data, gaps, short files, leap-year trimming, decimal separators under two cultures, and choice
 * of importer by extension and parameter type.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using EvbeZa.Common.Files;
using EvbeZa.Data.Import;
using EvbeZa.Data.Import.ConsumptionData;
using EvbeZa.Data.Import.WeatherData;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using Xunit;

namespace EvbeZa.Tests
{
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps the folders of separate instances apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "evbeza-import-" + Guid.NewGuid().ToString("N"));
        private readonly FileImporter importer = new FileImporter((IManagedEntityFactory)null);
        private static readonly CultureInfo De = new CultureInfo("de-DE"), Inv = CultureInfo.InvariantCulture;

        public ImportTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        // Hourly series of one year: radiation 0.5..460.5 W/m² by hour of day, temperature -10.5..18.5 °C.
        private static double Rad(int h) { return h % 24 * 20 + 0.5; }
        /// <summary>
        /// For the last hour, 8759, Rad gives 8759 % 24 = 23, so 460.5, and Temp gives 8759 % 30 =
        /// 29, so 18.5: the values AssertYear expects.
        /// </summary>
        private static double Temp(int h) { return h % 30 - 10.5; }

        /// <summary>
        /// Writes the header lines, then line(h) for h from 0 to count - 1. Every h for which line
        /// returns null is skipped, so a test can leave a gap; line is called twice per h.
        /// </summary>
        private string Write(string name, Func<int, string> line, int count, params string[] header)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllLines(path, header.Concat(Enumerable.Range(0, count).Where(h => line(h) != null).Select(line)));
            return path;
        }

        /// <summary>
        /// Builds one EPW record of 35 fields: year, month, day, hour 1 to 24, minute 60, source
        /// flags, dry-bulb temperature in field 7 and global horizontal radiation in field 14,
        /// padded with zeros.
        /// </summary>
        private static string EpwLine(int h)
        {
            var t = new DateTime(2001, 1, 1).AddHours(h);
            return string.Format(Inv, "2001,{0},{1},{2},60,A7,{3},0,0,0,0,0,0,{4}", t.Month, t.Day, t.Hour + 1, Temp(h), Rad(h)) + string.Concat(Enumerable.Repeat(",0", 21));
        }

        /// <summary>
        /// LOCATION gives latitude 47.25, longitude 8.50, time zone 1.0 and elevation 400. COMMENTS
        /// 1 becomes the description, and DATA PERIODS declares one record per hour.
        /// </summary>
        private static readonly string[] EpwHeader =
        {
            "LOCATION,Teststadt,BY,DEU,TMY,123456,47.25,8.50,1.0,400", "DESIGN CONDITIONS,0", "TYPICAL/EXTREME PERIODS,0",
            "GROUND TEMPERATURES,0", "HOLIDAYS/DAYLIGHT SAVINGS,No,0,0,0", "COMMENTS 1,Testdaten", "COMMENTS 2,x",
            "DATA PERIODS,1,1,Data,Sunday, 1/ 1,12/31"
        };

        private WeatherData ImportWeather(string path)
        {
            return importer.Import<WeatherData>(path, new WeatherDataImportParameters());
        }

        private static void AssertYear(WeatherData data, WeatherDataFormat format)
        {
            Assert.Equal(format, data.SourceFormat);
            Assert.Equal(60, data.Resolution);
            Assert.Equal(8760, data.RadiationGlobalHorizontal.Length);
            Assert.Equal(8760, data.TempSurrounding.Length);
            Assert.Equal(new[] { 0.5, 460.5, -10.5, 18.5 }, new[] { data.RadiationGlobalHorizontal[0], data.RadiationGlobalHorizontal[8759], data.TempSurrounding[0], data.TempSurrounding[8759] });
        }

        [Fact]
        public void WeatherCsvEpwAndMeteonormFilesImportAsOneYearOfHourlyValues()
        {
            // The CSV header lists longitude before latitude, written with decimal commas, and
            // data lines are radiation;temperature.
            var csv = ImportWeather(Write("w.csv", h => string.Format(De, "{0};{1}", Rad(h), Temp(h)), 8760, "Teststadt;Test;8,5;47,25;1;0"));
            AssertYear(csv, WeatherDataFormat.CSV);
            Assert.Equal(new object[] { "Teststadt", "Test", 8.5, 47.25, 1.0 }, new object[] { csv.Reference, csv.Description, csv.Longitude, csv.Latitude, csv.TimeZone });

            var epw = ImportWeather(Write("w.EPW", EpwLine, 8760, EpwHeader));
            AssertYear(epw, WeatherDataFormat.EPW);
            // For EPW the description is read from COMMENTS 1, and a time adjustment of -0.5 is
            // expected as well.
            Assert.Equal(new object[] { "Teststadt", "Testdaten", 8.5, 47.25, 1.0, -0.5 }, new object[] { epw.Reference, epw.Description, epw.Longitude, epw.Latitude, epw.TimeZone, epw.TimeAdjust });

            // The .dat lines are tab-separated with no header: hour of year h + 1 in column 4,
            // radiation in column 5 and temperature in column 10.
            var dat = ImportWeather(Write("w.dat", h => string.Format(Inv, "1\t1\t1\t{0}\t{1}\t0\t0\t0\t0\t{2}", h + 1, Rad(h), Temp(h)), 8760));
            AssertYear(dat, WeatherDataFormat.Meteonorm);
        }

        [Fact]
        public void QuarterHourEpwStampedAtEachStepsEndImports()
        {
            // Each hourly record becomes four, with minutes 15, 30, 45 and 60 and a quarter of the
            // radiation; q = 1 writes minute 30 and 0.5 / 4 = 0.125. The first imported value is
            // still expected to be the full Rad(0) of 0.5.
            Func<int, string> line = q => EpwLine(q / 4).Replace(",60,A7,", string.Format(",{0},A7,", q % 4 * 15 + 15))
                .Replace(string.Format(Inv, ",{0},0,", Rad(q / 4)), string.Format(Inv, ",{0},0,", Rad(q / 4) / 4));
            // DATA PERIODS is changed to four records per hour to match.
            var epw = ImportWeather(Write("q.epw", line, 8760 * 4, EpwHeader.Select(x => x.Replace("DATA PERIODS,1,1,", "DATA PERIODS,1,4,")).ToArray()));
            Assert.Equal(15, epw.Resolution);
            Assert.Equal(8760 * 4, epw.RadiationGlobalHorizontal.Length);
            Assert.Equal(Rad(0), epw.RadiationGlobalHorizontal[0]);
        }

        [Fact]
        public void EpwLinesEndingInBlanksImport()
        {
            AssertYear(ImportWeather(Write("blank.epw", h => EpwLine(h) + ", ", 8760, EpwHeader)), WeatherDataFormat.EPW);
        }

        [Fact]
        public void MalformedWeatherFilesGiveImportException()
        {
            // h = 2 is skipped; that is the record for hour 3 of 1 January, which the message
            // names.
            var gap = Assert.Throws<ImportException>(() => ImportWeather(Write("gap.epw", h => h == 2 ? null : EpwLine(h), 8760, EpwHeader)));
            Assert.Contains("01.01 at 03:00", gap.Message);
            var shortCsv = Assert.Throws<ImportException>(() => ImportWeather(Write("short.csv", h => string.Format(De, "{0};{1}", Rad(h), Temp(h)), 24)));
            Assert.Contains("not enough", shortCsv.Message);
            Assert.Throws<ImportException>(() => ImportWeather(Write("bad.dat", h => "x", 10)));
        }

        [Fact]
        public void LeapYearConsumptionCsvDropsTheFirstDay()
        {
            // The file has 366 * 24 = 8784 lines: the first day all 99, then 1 to 24 kW by hour.
            // After that day is dropped, 8760 values stay, the first 1 kW and the last 24 kW,
            // shown in W. Each day sums 1 + ... + 24 = 300 kWh, so the total excludes the 99s.
            var path = Write("lp.csv", h => h < 24 ? "99" : (h % 24 + 1).ToString(Inv), 366 * 24);
            var data = importer.Import<ConsumptionData>(path, new ConsumptionDataImportParameters { ContainedDays = 366, Resolution = 60, Unit = UnitOfMeasure.KiloWatt });
            Assert.Equal(8760, data.ValueCount);
            Assert.Equal(365, data.ContainedDays);
            Assert.Equal(1000, data.PeakPower[0]);
            Assert.Equal(24000, data.PeakPower[8759]);
            Assert.Equal(365 * 300 * 1000.0, data.TotalEnergy);
            // Without ContainedDays, 100 values are rejected. Assert.Throws matches the exact
            // type, so a derived exception would fail here.
            Assert.Throws<Exception>(() => importer.Import<ConsumptionData>(Write("lp2.csv", h => "1", 100), new ConsumptionDataImportParameters { Resolution = 60, Unit = UnitOfMeasure.KiloWatt }));
            var week = importer.Import<ConsumptionData>(Write("week.csv", h => "1", 7 * 24), new ConsumptionDataImportParameters { ContainedDays = 7, Resolution = 60, Unit = UnitOfMeasure.KiloWatt });
            Assert.Equal(7, week.ContainedDays);
            Assert.Equal(7 * 24, week.ValueCount);
        }

        [Fact]
        public void ConsumptionCsvReadsCommaAndPointDecimalsAlikeUnderEveryCulture()
        {
            var parameters = new ConsumptionDataImportParameters { ContainedDays = 365, Resolution = 60, Unit = UnitOfMeasure.KiloWatt };
            var before = CultureInfo.CurrentCulture;
            try
            {
                // The thread culture is switched to each culture in turn and restored in finally,
                // so later tests on the thread see the old one.
                foreach (var culture in new[] { new CultureInfo("en-US"), De })
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                    foreach (var format in new[] { De, Inv })
                    {
                        // Hourly values of 0.05 to 2.35 sum per day to 0.1 * 276 + 24 * 0.05 =
                        // 28.8 kWh, written once with comma and once with point.
                        var path = Write("lp.csv", h => (h % 24 * 0.1 + 0.05).ToString("0.00", format), 8760);
                        Assert.Equal(365 * 28.8 * 1000, importer.Import<ConsumptionData>(path, parameters).TotalEnergy, 3);
                    }
                }
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = before; }
        }

        [Fact]
        public void FileImporterOffersEveryImporterAndPicksByExtension()
        {
            var weather = importer.GetFileFilters(typeof(WeatherData)).ToDictionary(x => x.Description, x => string.Join(" ", x.Extensions));
            Assert.Equal(3, weather.Count);
            Assert.Equal(".csv", weather["strOrtImportCSV"]);
            Assert.Equal(".epw", weather["strOrtImportEnergyPlus"]);
            Assert.Equal(".dat", weather["strOrtImportMeteonorm"]);
            FileFilter consumption = importer.GetFileFilters(typeof(ConsumptionData)).Single();
            Assert.Equal(new[] { ".csv" }, consumption.Extensions);
            // w.txt is never written in this test; the expected exception is about the extension,
            // not a missing file.
            Assert.Throws<UnsupportedFileException>(() => ImportWeather(Path.Combine(dir, "w.txt")));
            Assert.Throws<ParameterException>(() => importer.Import<WeatherData>(Path.Combine(dir, "w.csv"), new ConsumptionDataImportParameters()));
        }
    }
}
