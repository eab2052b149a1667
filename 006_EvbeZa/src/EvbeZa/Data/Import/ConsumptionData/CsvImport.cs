/*
 * Turns a one-column CSV load profile into a ConsumptionData object. Import first computes the
 * expected value count from the parameters' days and resolution. ReadValues then parses and
 * converts the first column of every row. CheckValueCount enforces that count and trims a leap
 * year down to 365 days. Import finally derives the totals from the trimmed list. The delimiter
 * and decimal marker are detected by the shared CsvAnalyzer, and CsvParser splits the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System.IO;
using domain_ConsumptionData = RENMENO.EvbeZa.Domain.ProjectEntities.ConsumptionData;

namespace EvbeZa.Data.Import.ConsumptionData
{
    public class CsvImport : ImportBase<domain_ConsumptionData, ConsumptionDataImportParameters>
    {
        public char Seperator{ get; set; }

        public CsvImport()
            :base(".csv", "strOrtImportCSV")
        {
            Seperator = ';';
        }
        /// <summary>
        /// Reads a 60- or 15-minuten-measured load profile by given consistents, file path and import parameters.
        /// </summary>
        /// <param name="path">Path of file.</param>
        /// <param name="parameters">Import parameters of type ConsumptionDataImportParameters.</param>
        /// <returns>A ConsumptionData object.</returns>
        protected override domain_ConsumptionData Import(string path, ConsumptionDataImportParameters parameters)
        {
            // For example, 365 days at 15-minute resolution gives 365 × 1440 / 15 = 35040 expected
            // values.
            int valuesExcpected = CalculateExpectedNumberOfValues(parameters.ContainedDays, parameters.Resolution);
            var values = ReadValues(parameters, path);
            
            // This must run before the result is built, because it may remove the first day's
            // values from the list in place. PeakPower, ValueCount and the derived sums then all
            // see the 365-day series.
            CheckValueCount(parameters, values, valuesExcpected);

            return new domain_ConsumptionData()
            {
                PeakPower=values.ToArray(),
                ValueCount=values.Count,
                Resolution=parameters.Resolution,
                TotalEnergy= values.Sum() * parameters.Resolution/60,
                ContainedDays=values.Count * parameters.Resolution / (24 * 60)
            };
        }

        private List<double> ReadValues(ConsumptionDataImportParameters parameters, string path)
        {
            using (var sr = new System.IO.StreamReader(path))
            {
                var options = RENMENO.EvbeZa.Data.Import.CsvAnalyzer.Analyze(path, 1);

                var data = RENMENO.EvbeZa.Data.Import.CsvParser.Parse(sr.ReadToEnd(), options);

                if (data.Length == 0)
                {
                    return null;
                }

                List<double> values = new List<double>();
                double currentValue = 0;
                // The culture follows the decimal marker the analyser found, not the machine.
                var culture = new System.Globalization.CultureInfo(options.DecimalMarker == '.' ? "en-US" : "de-DE");

                foreach (string[] unparsedVal in data)
                {
                    // Only column 0 of each row is read, and extra columns are ignored. Float
                    // allows surrounding whitespace, a sign and an exponent, and AllowThousands
                    // accepts the culture's grouping separator.
                    if (!double.TryParse(unparsedVal[0], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, culture, out currentValue))
                    {
                        throw new Exception("The file has an incorrect file format!");
                    }

                    if (currentValue < 0)
                    {
                        throw new Exception("The file contains negative values!");
                    }

                    // The sign test runs on the raw file value, before the unit conversion.
                    values.Add(parameters.Unit.ToBaseUnit(currentValue));
                }

                return values;
            }
        }

        private void CheckValueCount(ConsumptionDataImportParameters parameters, List<double> values, int expectedNumberOfValues)
        {
            // Any length other than the expected one throws; a 366-day series is then shortened
            // to 365 days.
            if (values.Count != expectedNumberOfValues)
            {
                throw new Exception("Number of datapoints does not match the expected number!");
            }
            if(values.Count != CalculateExpectedNumberOfValues(366,parameters.Resolution))
            {
                return;
            }
            // For 366 days at 15 minutes, x runs from 95 down to 0 and removes the first 96
            // values. Going downwards keeps the indices still to be removed valid.
            for(int x= 24*60/parameters.Resolution-1; x >= 0; x--)
            {
                values.RemoveAt(x);
            }
        }

        /// <summary>
        /// This is integer arithmetic, so the resolution should divide 1440 exactly. A resolution
        /// of zero throws DivideByZeroException.
        /// </summary>
        private int CalculateExpectedNumberOfValues(int days, int resolution)
        {
            return days * 24 * 60 / resolution;
        }
    }

    /// <summary>
    /// Resolution is minutes per value and ContainedDays is the number of days the file must cover.
    /// The struct arrives boxed through IDataImport.Import, which checks its exact type.
    /// </summary>
    public struct ConsumptionDataImportParameters
    {
        public int ContainedDays { get; set; }
        public int Resolution { get; set; }
        public RENMENO.EvbeZa.Common.UnitsOfMeasure.IUnitOfMeasure Unit { get; set; }
    }
}
