/*
 * Guesses the layout of a delimited numeric text file from a sample of its lines. Analyze reads
 * the whole file, keeps lines with no ASCII letter, drops the first of those and samples at most
 * 100. It picks the field delimiter by exact per-line counts and splits the sample into values,
 * honouring double quotes. It then runs decimal-marker heuristics in a fixed order and takes the
 * thousands separator as the other of '.' and ','. Each call returns a new CsvOptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace RENMENO.EvbeZa.Data.Import
{
    static class CsvAnalyzer
    {
        /// <summary>
        /// Candidates are tried in this order, and the first that fits every sampled line wins, so
        /// ';' beats ',' when both fit.
        /// </summary>
        readonly static char[] possibleDelimiers = new char[] { ';', '|', '\t', ',' };

        public static CsvOptions Analyze(string filePath, int expectedNumberOfValuesPerLine)
        {
            CsvOptions options = new CsvOptions();

            IList<string> lines = ReadNumericLines(filePath).Skip(1).Take(100).ToList();

            int expectedNumberOfDelimiters = expectedNumberOfValuesPerLine - 1;
            // With one value per line there is no delimiter to find, so Delimiter keeps its
            // default '\0' and each line splits into a single value.
            if (expectedNumberOfDelimiters > 0)
            {
                options.Delimiter = GetDelimiter(lines, expectedNumberOfDelimiters);
            }

            var values = SplitToValues(lines, options.Delimiter);

            options.DecimalMarker = GetDecimalMarker(values);
            options.ThousandSeparator = GetThousandSeparator(options.DecimalMarker);

            return options;
        }

        private static IList<string> ReadNumericLines(string filePath)
        {
            IList<string> allLines = ReadAllLines(filePath);

            // Any line with an ASCII letter, such as a header, is excluded; digits, signs,
            // separators and quotes pass.
            Regex onlyNumbersRegex = new Regex("[A-Za-z]");

            List<string> numericLines = allLines.Where(x => !onlyNumbersRegex.IsMatch(x)).ToList();

            return numericLines;
        }

        private static IList<string> ReadAllLines(string filePath)
        {
            List<string> numericLines = null;

            using (StreamReader sr = new StreamReader(filePath))
            {
                numericLines = new List<string>();

                while (sr.Peek() != -1)
                {
                    numericLines.Add(sr.ReadLine());
                }
            }

            return numericLines;
        }

        private static char GetDelimiter(IList<string> lines, int expectedNumberOfDelimiters)
        {
            bool isDelimiter;

            foreach (char possibleDelimiter in possibleDelimiers)
            {
                // Quoted delimiters are removed before counting: with ';' and 2 expected,
                // '1;"2;5";3' becomes '1;25;3', which has a count of 2 and matches. An empty
                // sample makes All true, so ';' is returned.
                isDelimiter = lines.Select(x => RemoveQuotedCharacters(x, possibleDelimiter))
                    .All(x => x.Count(chr => chr == possibleDelimiter) == expectedNumberOfDelimiters);

                if (isDelimiter)
                {
                    return possibleDelimiter;
                }
            }

            // Reached when no candidate gives exactly the expected count on every sampled line.
            throw new InvalidDataException("Could not analyze CSV file format!");
        }

        private static char GetDecimalMarker(IList<string> values)
        {
            // Each heuristic returns null when undecided and the first non-null answer wins, so
            // later ones only decide files the earlier ones left open.
            List<Func<IList<string>, char?>> algorithms = new List<Func<IList<string>, char?>>()
            {
                GetDecimalMarkerByCount,
                GetDecimalMarkerByRelation,
                GetDecimalMarkerByMantissa,
                GetDecimalMarkerByPosition
            };

            foreach (var algorithm in algorithms)
            {
                char? decimalMarker = algorithm(values);
                if (decimalMarker.HasValue)
                {
                    return decimalMarker.Value;
                }
            }

            return GetDecimalMarkerWeighted(values);
        }

        private static char? GetDecimalMarkerByCount(IList<string> values)
        {
            foreach (var value in values)
            {
                // A separator repeated within one value is treated as grouping, so the other
                // character is the decimal marker: '1,234,567' gives '.'.
                if (value.Count(x => x == ',') > 1)
                {
                    return ('.');
                }
                else if (value.Count(c => c == '.') > 1)
                {
                    return (',');
                }
            }
            return null;
        }

        private static char? GetDecimalMarkerByRelation(IList<string> values)
        {
            foreach (var value in values)
            {
                if (value.Contains(',') && value.Contains('.'))
                {
                    // Whichever separator comes last is the decimal marker: '1.234,5' gives ','.
                    if (value.LastIndexOf(',') > value.LastIndexOf('.'))
                    {
                        return (',');
                    }
                    else
                    {
                        return ('.');
                    }
                }
            }

            return null;
        }

        private static char? GetDecimalMarkerByMantissa(IList<string> values)
        {
            foreach (var value in values)
            {
                if (value.Contains(','))
                {
                    // This is true when the number of characters after the last comma is not
                    // exactly three. '12,5' has length 4 against 2+4=6, so ',' is returned, while
                    // '1,234' (length 5, equal to 1+4) stays undecided. Commas are checked before
                    // dots within each value.
                    if (value.Count() < value.LastIndexOf(',') + 4 || value.Count() > value.LastIndexOf(',') + 4)
                    {
                        return (',');
                    }
                }
                if (value.Contains('.'))
                {
                    if (value.Count() < value.LastIndexOf('.') + 4 || value.Count() > value.LastIndexOf('.') + 4)
                    {
                        return ('.');
                    }
                }
            }

            return null;
        }

        private static char? GetDecimalMarkerByPosition(IList<string> values)
        {
            foreach (var value in values)
            {
                // A separator with four or more characters before its first occurrence, as in
                // '1234,5', is taken as the decimal marker.
                if (value.Contains(',') && value.IndexOf(',') > 3)
                {
                    return (',');
                }
                else if (value.Contains('.') && value.IndexOf('.') > 3)
                {
                    return ('.');
                }
            }

            return null;
        }

        private static char GetDecimalMarkerWeighted(IList<string> values)
        {
            Dictionary<char, int> result = new Dictionary<char, int>();

            char[] possibleDecimalMarkers = new char[] { ',', '.' };
            foreach (var item in possibleDecimalMarkers)
            {
                result.Add(item, 0);
                // A marker that appears in no value loses 2 points, so '.' wins only when dots
                // occur and commas do not. Every tie, including an empty sample, yields ','.
                if (!values.Any(x => x.Contains(item)))
                {
                    result[item] -= 2;
                }
            }

            if (result['.'] > result[','])
            {
                return '.';
            }
            else
            {
                return ',';
            }
        }

        private static char GetThousandSeparator(char decimalMarker)
        {
            // Every heuristic returns '.' or ',', so the result is always the other one of that
            // pair.
            return (decimalMarker == '.' ? ',' : '.');
        }

        private static string RemoveQuotedCharacters(string inputString, char character)
        {
            bool isInQuotedString = false;
            StringBuilder sb = new StringBuilder();

            foreach (char chr in inputString)
            {
                // A matching character inside quotes is dropped, quote marks are never copied, and
                // every other character is kept.
                if (chr != character || !isInQuotedString)
                {
                    if (chr == '\"')
                    {
                        isInQuotedString = !isInQuotedString;
                    }
                    else
                    {
                        sb.Append(chr);
                    }
                }
            }

            return sb.ToString();
        }

        private static IList<string> SplitToValues(IList<string> lines, char delimiter)
        {
            List<string> values = new List<string>();

            foreach (string line in lines)
            {
                // Values from all lines are flattened into one list, so the heuristics look at
                // single fields, not whole lines.
                values.AddRange(SplitToValues(line, delimiter));
            }

            return values;
        }

        private static IList<string> SplitToValues(string inputString, char delimiter)
        {
            StringBuilder sb = new StringBuilder();
            List<string> result = new List<string>();
            bool isInQuotedString = false;

            foreach (char chr in inputString)
            {
                // Delimiters inside double quotes stay part of the value, and quote marks only
                // toggle the state: '"1,5";2' with ';' gives '1,5' and '2'.
                if (chr == delimiter && !isInQuotedString)
                {
                    result.Add(sb.ToString());
                    sb.Clear();
                }
                else if (chr == '\"')
                {
                    isInQuotedString = !isInQuotedString;
                }
                else
                {
                    sb.Append(chr);
                }
            }
            // The final segment is always added, so an empty line yields one empty value and a
            // trailing delimiter yields a trailing empty value.
            result.Add(sb.ToString());

            return result;
        }
    }
}
