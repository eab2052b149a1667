/*
 * Holds one version per update type, filled once by the constructor and read either through the
 * indexer or through the named properties.
 */
using System;
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Update
{
    public class VersionInfo 
    {
        private Dictionary<UpdateType, Version> _versions = null;

        /// <summary>
        /// Unlike the named properties, this throws an InvalidOperationException naming the type
        /// when the dictionary has no entry for it.
        /// </summary>
        public Version this[UpdateType type]
        {
            get
            {
                if (!_versions.ContainsKey(type))
                {
                    throw new InvalidOperationException(string.Format("Unknown update type: \"{0}\"!", type.ToString()));
                }
                return _versions[type];
            }
        }

        /// <summary>
        /// Reads straight from the dictionary; each key used by these properties is added in the
        /// constructor, so they find an entry.
        /// </summary>
        public Version SoftwareVersion
        {
            get { return _versions[UpdateType.SoftwareUpdate]; }
        }

        public Version DatabaseVersion
        {
            get { return _versions[UpdateType.DatabaseUpdate]; }
        }

        public Version DocumentVersion
        {
            get { return _versions[UpdateType.DocumentUpdate]; }
        }

        public Version ConsumptionData
        {
            get { return _versions[UpdateType.ConsumptionData]; }
        }

        public Version WeatherData
        {
            get { return _versions[UpdateType.WeatherData]; }
        }

        

        public VersionInfo(Version softwareVersion, Version databaseVersion, Version documentVersion, Version consumptionData, Version weatherData)
        {
            _versions = new Dictionary<UpdateType, Version>();

            _versions.Add(UpdateType.SoftwareUpdate, softwareVersion);
            _versions.Add(UpdateType.DatabaseUpdate, databaseVersion);
            _versions.Add(UpdateType.DocumentUpdate, documentVersion);
            _versions.Add(UpdateType.ConsumptionData, consumptionData);
            _versions.Add(UpdateType.WeatherData, weatherData);
            // UpdateMessage has no constructor parameter of its own and reuses the software
            // version, so this[UpdateType.UpdateMessage] returns the same value as
            // SoftwareVersion.
            _versions.Add(UpdateType.UpdateMessage, softwareVersion);
        }


    }
}
