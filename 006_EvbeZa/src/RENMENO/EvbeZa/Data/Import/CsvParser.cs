/*
 * Splits CSV text into rows of trimmed fields, using the delimiter from CsvOptions. Parse stores
 * the options in a static field that SplitLine reads, so Parse must set it first, and all calls
 * share that field. A quoted field ends at the first delimiter after its closing quote, and the
 * outer quotes are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Data.Import
{
    internal static class CsvParser
    {
        private static CsvOptions csvOptions;

        public static string[][] Parse(string csvString, CsvOptions options)
        {
            csvOptions = options;

            // normalize
            string[] lines = csvString.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            int length = lines.Count();
            string[][] data = new string[length][];
            int lineNo = 0;
            foreach (string line in lines)
            {
                data[lineNo] = SplitLine(line);
                lineNo++;
            }

            return data;
        }

        private static string[] SplitLine(string text)
        {
            char currentChar;
            int nextCharIndex = 0;
            int lastCharIndex = 0;
            int length = 0;
            int stringStart = 0;
            int delimiterLength = 1;

            IList<string> chunks = new List<string>();
            // The loop ends after the chunk that no delimiter follows. For "a;b", the delimiter at
            // 1 yields "a" and moves to 2, then no delimiter is found and length 3 − 2 yields "b".
            while (lastCharIndex >= 0)
            {
                // Check if char exists
                if (nextCharIndex < text.Length)
                {
                    // Get char
                    currentChar = text[nextCharIndex];
                    // Move trailing spaces                    
                    while (currentChar == ' ' && nextCharIndex + 1 < text.Length)
                    {
                        // Skips leading spaces; stops at the last char when the line ends in spaces.
                        currentChar = text[++nextCharIndex];
                    }

                    // For "\"x\";y", the closing quote is at 2 and the delimiter at 3, so
                    // lastCharIndex is 2. The start moves past the opening quote to 1, and length
                    // 1 yields "x".
                    if (currentChar == '"')
                    {
                        stringStart = text.IndexOf('"', nextCharIndex + 1);
                        lastCharIndex = text.IndexOf(csvOptions.Delimiter, stringStart) - 1;
                        nextCharIndex++;
                        delimiterLength = 2;
                    }
                    else
                    {
                        lastCharIndex = text.IndexOf(csvOptions.Delimiter, nextCharIndex);
                        delimiterLength = 1;
                    }
                    // no more separators
                    if (lastCharIndex < 0)
                    {
                        // special case for double quote at end after separator eg: ;"your data"
                        if (lastCharIndex == -2)
                        {
                            // The value −2 arises when a quoted field has no delimiter after it:
                            // −1 from IndexOf, minus 1. Dropping the final character removes the
                            // closing quote, so a;"x" yields "x".
                            length = text.Length - 1 - nextCharIndex;
                        }
                        else
                        {
                            length = text.Length - nextCharIndex;
                        }
                    }
                    else
                    {
                        length = lastCharIndex - nextCharIndex;
                    }
                }
                else
                {
                    // A line ending in a delimiter, such as "a;", yields a final empty field.
                    nextCharIndex = 0;
                    length = 0;
                    lastCharIndex = -1;
                }
                // add chunks as string
                chunks.Add(text.Substring(nextCharIndex, length).Trim());

                // For quoted fields lastCharIndex points at the closing quote, so adding 2 skips
                // both the quote and the delimiter.
                nextCharIndex = lastCharIndex + delimiterLength;
            }

            return chunks.ToArray();
        }
    }
}
