using System;
using System.IO;

using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.Data.Binary
{
    /// <summary>
    /// Loads data out of the weather data .bin files. Wetter data is loaded out of the
    /// files for each hour of the year; additionally the file contains data for global
    /// radiation and temperature.
    /// </summary>
    public class WeatherDataBinaryAccess : BinaryAccessBase, IWeatherDataAccess
    {
        /// <summary>
        /// Factory for new WeatherData instances; it must be set before GetWeatherData is called.
        /// </summary>
        public Func<WeatherData> FnGetNew { private get; set; }

        /// <summary>
        /// Constructor, initializes the file and format information and the folder.
        /// </summary>
        public WeatherDataBinaryAccess() :
            base("daten_ps", String.Empty, "00")
        {
            //Set the correct path for the data files of the bin files.
            this.DataPath = Tools.GetWeatherDataPath();
        }

        /// <summary>
        /// Gets the <see cref="WeatherData"/>.
        /// </summary>
        /// <param name="dataGuid">The data GUID.</param>
        /// <returns></returns>
        public WeatherData GetWeatherData(Guid dataGuid)
        {
            //Initialize the WeatherData object. Create it by using the factory informatio (composition root),
            //add default data specific to the running software if necessary.
            var weatherData = FnGetNew();
            weatherData.ID = dataGuid;

            //Setup the data that is necessary for accessing the bin file: The entry length gives the initial information on how
            //to access the data: A double has 8 bytes, we have 2 of them.
            int entryLength = 16;
            // GetFile throws FileNotFoundException on Length when the file is missing; callers
            // should check WeatherDataExists first.
            FileInfo dataFile = GetFile(dataGuid);
            // The first 4 bytes hold the Int32 measurement type, so only the rest is value data.
            long fileSizeData = dataFile.Length - 4;

            // Each entry is a temperature and irradiation double pair; a full year at hourly
            // resolution gives 8760 entries, 140164 bytes including the header.
            long entryCount = (long)fileSizeData / entryLength;
            weatherData.TempSurrounding = new Double[entryCount];
            weatherData.RadiationGlobalHorizontal = new Double[entryCount];

            using (BinaryReader reader = new BinaryReader(File.Open(dataFile.FullName, FileMode.Open, FileAccess.Read)))
            {
                
                Int32 currentPos = 0;
                Int32 valueIndex = 0;
                Int32 maxPos = (Int32)reader.BaseStream.Length;

                //Read out the first 4 bytes. they only refer the type of measurement
                int measurementType = reader.ReadInt32();
                currentPos += 4;

                // The loop runs on the stream length rather than entryCount, so a file whose data
                // length is not a multiple of 16 will fail on the last read.
                while (currentPos < maxPos)
                {
                    // Temperature is read before irradiation, matching the write order in
                    // AddWeatherData.
                    weatherData.TempSurrounding[valueIndex] = reader.ReadDouble();
                    weatherData.RadiationGlobalHorizontal[valueIndex] = reader.ReadDouble();
                   
                    currentPos += entryLength;
                    valueIndex++;
                }
            }

            return weatherData;
        }

        /// <summary>
        /// Adds the weather data.
        /// </summary>
        /// <param name="data">The data.</param>
        public void AddWeatherData(WeatherData data)
        {          
            //Check whether the file already exists.
            string filePath = Path.Combine(DataPath, Praefix + data.ID.ToString() + Extension);

            // The path is built the same way GetFile(Guid) builds it, so existing files are
            // detected by the same name.
            FileInfo file = new FileInfo(filePath);

            // Existing weather data is never overwritten; a second add with the same ID throws.
            if(!file.Exists)
            {
                using (var binaryWriter = new BinaryWriter(file.Create()))
                {
                    //even though we are storing irradiation data, we write 0 at the 
                    //first position, marking it as irradiation measurement set (1 is for temperature)!. This should
                    //be in fact another double value!
                    binaryWriter.Write(0);

                    //Write the actual values.
                    for(int k = 0; k < data.RadiationGlobalHorizontal.Length; k++)
                    {
                        //Start with temperature, as this is the order that we need to use when re-reading the data.
                        binaryWriter.Write(data.TempSurrounding[k]);
                        // Both arrays are indexed by the irradiation length, so TempSurrounding
                        // must be at least as long.
                        binaryWriter.Write(data.RadiationGlobalHorizontal[k]);
                    }
                }
            }
            else
            {
                throw new Exception("The weather data file already exist.");
            }
        }

        /// <summary>
        /// Weathers the data exists.
        /// </summary>
        /// <param name="dataId">The data id.</param>
        /// <returns></returns>
        public Boolean WeatherDataExists(Guid dataId)
        {
            return GetFile(dataId).Exists;
        }
    }
}
