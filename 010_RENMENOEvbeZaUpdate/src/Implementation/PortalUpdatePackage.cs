/*
 * Wraps one successful portal update lookup as an update package. The result, web-service client,
 * product ID, device ID and installed version are all captured at construction and never change.
 * Name, size and version are read from the result's update record. Type maps the stored product ID
 * back to an update type, and the download stream is built from the same stored values.
 */
namespace RENMENO.EvbeZa.Update.Implementation
{
    using System;
    using System.IO;
    using RENMENO.EvbeZa.Update.Internal;
    using RENMENO.EvbeZa.Update.Portal;

    public class PortalUpdatePackage : IUpdatePackage
    {
        #region Fields (5) 

        private readonly UpdateResult _updateResult;
        private readonly UpdateWebServiceWCF _client;
        private readonly string _susyId;
        private readonly string _deviceId;
        private readonly Version _versionInstalled;

        #endregion Fields 

        #region Constructors (1) 

        internal PortalUpdatePackage(UpdateWebServiceWCF client, UpdateResult updateResult, string susyId, string deviceId, Version versionInstalled)
        {
            _updateResult = updateResult;
            _client = client;
            _susyId = susyId;
            _deviceId = deviceId;
            _versionInstalled = versionInstalled;
        }

        #endregion Constructors 

        #region Properties (5) 

        public string Name
        {
            get { return _updateResult.Update.Filename; }
        }

        public Version Version
        {
            // Parses the portal's version string on every read, so a malformed string throws here
            // rather than at construction.
            get { return new Version(this._updateResult.Update.Version); }
        }

        public UpdateType Type
        {
            get
            {
                // Throws if the stored product ID has no entry in the type map.
                return PortalUpdateTypeMap.GetUpdateType(_susyId);
            }
        }

        public long Size
        {
            get
            {
                return this._updateResult.Update.Filesize;
            }
        }

        public Stream Stream
        {
            get
            {
                // Each read builds a new PortalStream from the shared client, the IDs and the
                // stored result, so two reads give two separate streams.
                return new PortalStream(this._client, this._susyId, this._deviceId, this._updateResult);
            }
        }

        public Version VersionInstalled { get { return _versionInstalled; } }

        #endregion Properties 
    }
}
