using System;
using System.IO;

namespace RENMENO.EvbeZa.Data.Binary
{
    /// <summary>
    /// This class provides names which are used to save .bin - consumption data files.
    /// </summary>
    public abstract class BinaryAccessBase
    {
        /// <summary>
        /// Gets the first part of the file name. the praefix is quite static in the current
        /// implementation.
        /// </summary>
        /// <value>The praefix.</value>
        protected String Praefix { get; private set; }

        /// <summary>
        /// Gets the file extension.
        /// </summary>
        /// <value>The extension.</value>
        protected String Extension { get; private set; }

        /// <summary>
        /// Gets the format which is used to generate the file name; this format hat o be compatible
        /// the string.format() syntax.
        /// </summary>
        /// <value>The format of the id.</value>
        protected String IdFormat { get; private set; }

        /// <summary>
        /// Gets or sets the file path of .bin-data files.
        /// </summary>
        /// <value>The data path.</value>
        protected String DataPath { get; set; }

        /// <summary>
        /// Base class constructor, the name of the file consists of file name + unique number (for hour 
        /// of the year in case of wetter data) + file extension.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="fileExt">The file ext.</param>
        /// <param name="idFormat">format for the file name, should be ##; use it with zero digits if necessary.</param>
        protected BinaryAccessBase(String fileName, String fileExt, String idFormat)
        {
            // The prefix, id text and extension are joined with no separator, so the prefix must
            // carry any separator it needs.
            this.Praefix = fileName;
            this.Extension = fileExt;
            this.IdFormat = idFormat;
            // Defaults to the working directory; subclasses overwrite DataPath in their own
            // constructors.
            this.DataPath = Environment.CurrentDirectory;
        }

        /// <summary>
        /// Gets the file info on the data file (attributes and length).
        /// </summary>
        /// <param name="id">The id of the file.</param>
        /// <returns>the file info!</returns>
        protected FileInfo GetFile(Int32 id)
        {
            // IdFormat only pads numeric ids; with "00" the id 5 gives "05", while 123 still gives
            // "123".
            var file = this.Praefix + id.ToString(this.IdFormat) + this.Extension;
            return new FileInfo(Path.Combine(this.DataPath, file));
        }

        protected FileInfo GetFile(Guid id)
        {
            // Guid ids ignore IdFormat and use the default hyphenated form, so names must match
            // the ones AddWeatherData and StoreConsumptionData build.
            var file = this.Praefix + id.ToString() + this.Extension;
            return new FileInfo(Path.Combine(this.DataPath, file));
        }

    }
}
