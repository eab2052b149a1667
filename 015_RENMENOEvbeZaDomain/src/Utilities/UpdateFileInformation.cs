using System;

namespace RENMENO.EvbeZa.Domain.Utilities
{
    /// <summary>
    /// Describes one update file as name, version and path, serialised as a comma-separated line.
    /// </summary>
    public class UpdateFileInformation
    {
        /// <summary>
        /// Product name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Version of the product
        /// </summary>
        public Version Version { get; set; }

        /// <summary>
        /// Path to the installer / update file
        /// </summary>
        public string Path { get; set; }

        public UpdateFileInformation()
        {
            Name = string.Empty;
            Version = new Version();
            // Empty defaults keep ToString from printing nulls when nothing is set.
            Path = string.Empty;
        }

        /// <summary>
        /// Returns the information formatted as string like "{Name},{Version},{Path}" where version is formatted as the operator: "void.Version.ToString()" does.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0},{1},{2}", Name, Version, Path);
        }

        /// <summary>
        /// Parses the information string with the structure "{Name},{Version},{Path}".
        /// </summary>
        /// <param name="fromString"></param>
        /// <returns></returns>
        public static UpdateFileInformation Parse(string fromString)
        {
            // Splits on every comma, so a name or path containing a comma breaks the three-field
            // layout.
            var splitted = fromString.Split(',');
            // Throws if there are fewer than three fields or the version text cannot be parsed;
            // extra fields are ignored.
            return new UpdateFileInformation() { Name = splitted[0], Version = Version.Parse(splitted[1]), Path = splitted[2] };
        }
    }
}
