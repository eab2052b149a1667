using System;
using System.IO;

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Data.DataAccess;

namespace RENMENO.EvbeZa.Data.Binary.Implementation
{
    /// <summary>
    /// Daten access for the consumption data files. consumption files consist of a list of double 
    /// values; each value represents the consumption for the effective time resolution.
    /// </summary>
    public class ConsumptionDataBinaryAccess : BinaryAccessBase, IConsumptionDataAccess
    {
        /// <summary>
        /// Factory for new ConsumptionData instances; it must be set before GetConsumptionData is
        /// called.
        /// </summary>
        public Func<ConsumptionData> FnGetNew { private get; set; }

        /// <summary>
        /// Constructor, initializes the file and format information and the folder.
        /// </summary>
        public ConsumptionDataBinaryAccess() :
            base("lp_", String.Empty, "00")
        {
            //Set the correct path for the data files of the bin files.
            this.DataPath = Tools.GetConsumptionDataPath();
        }

        /// <summary>
        /// Gets the consumption data from a bin file; start at index 4, as
        /// the first four bytes are reserved for data type / version specifications!
        /// </summary>
        /// <param name="guid">The file id.</param>
        /// <returns></returns>
        public ConsumptionData GetConsumptionData(Guid guid)
        {
            var producerData = FnGetNew();
            producerData.FileGuid = guid;
           
            int entryLength = 8;

            var file = GetFile(guid);
            
            //Check whether the file exists!
            if(!file.Exists)
            {
                // A missing file returns null rather than an empty object, so callers must check
                // the result.
                return null;
            }
            
            long fileSizeData = file.Length  - 4;
            // Each value is one 8-byte double after the 4-byte header; 35040 quarter-hour values
            // give 280324 bytes.
            long entryCount = (long)fileSizeData / entryLength;

            double totalEnergy = 0.0D;
            producerData.PeakPower = new double[entryCount];

            //estimate resolution by value count!
            //this is rather hacky  but: gives perfect answer (as factors of year length)
            producerData.Resolution = Convert.ToInt32(525600.0 / entryCount);

            //Read in the file by using a binary reader.
            using (BinaryReader reader = new BinaryReader(File.Open(file.FullName, FileMode.Open, FileAccess.Read)))
            {
                Int32 currentPos = 0;
                Int32 valueIndex = 0;
                Int32 maxPos = (Int32)reader.BaseStream.Length;

                //Read out the first 4 bytes. they only refer the type of measurement
                reader.ReadInt32();

                currentPos += 4;

                // The loop runs on the stream length, so trailing bytes that are not a full double
                // will fail on the last read.
                while (currentPos < maxPos)
                {
                    producerData.PeakPower[valueIndex] = reader.ReadDouble();
                    totalEnergy += producerData.PeakPower[valueIndex];

                    currentPos += entryLength;
                    valueIndex ++;
                }
            }

            producerData.ValueCount = producerData.PeakPower.Length;
            //525600 is the number of minutes in a year.
            producerData.ContainedDays = producerData.Resolution <= 60
                ? producerData.ValueCount / 24 /(60 / producerData.Resolution)
                : producerData.ValueCount * producerData.Resolution / 1440; 
            // Values are treated as power per interval, so the sum is scaled by interval hours;
            // 15-minute data is multiplied by 0.25.
            producerData.TotalEnergy = (double)(totalEnergy) * producerData.Resolution / 60;

            return producerData;
        }

        /// <summary>
        /// Stores the consumption data.
        /// </summary>
        /// <param name="data">The data.</param>
        public void StoreConsumptionData(ConsumptionData data)
        {
            var file = GetFile(data.FileGuid);
            //We are overwriting the existing file right here!
            using (BinaryWriter writer = new BinaryWriter(File.Create(file.FullName)))
            {
                // Writes the 4-byte Int32 header that GetConsumptionData skips before reading
                // values.
                writer.Write(0);

                foreach(double value in data.PeakPower)
                {
                    var actVal = (Double)value;
                    writer.Write(actVal);
                }
            }
        }

        /// <summary>
        /// Consumptions the data exists.
        /// </summary>
        /// <param name="guid">The unique id (guid) of the data.</param>
        /// <returns></returns>
        public Boolean ConsumptionDataExists(Guid guid)
        {
            var file = GetFile(guid);

            return file.Exists;
        }
    }
}
