/*
 * Talks to the update portal's web service for one update type. It identifies the machine by a
 * device ID taken once from the network adapters at construction. GetUpdatePackages walks the
 * portal's version chain, asking what follows the last version found, and wraps each step in a
 * PortalUpdatePackage. Each of these shares this source's client, product ID and device ID. The
 * Notify overloads send status reports to the portal and swallow any failure. The update type is
 * turned into the portal's product ID through PortalUpdateTypeMap on each call.
 */
namespace RENMENO.EvbeZa.Update.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.NetworkInformation;
    using RENMENO.EvbeZa.Update.Portal;

    public class PortalUpdateSource : IUpdateSource
    {
        #region Fields (3) 

        private string DeviceId;
        private readonly UpdateWebServiceWCF _wcfClient;
        private readonly UpdateType _type;

        #endregion Fields 

        #region Constructors (2) 

        public PortalUpdateSource(UpdateType type, Version currentVersion)
        {
            this._type = type;
            // The device ID is computed once here and reused by every later portal call from this
            // instance.
            this.DeviceId = GetDeviceID();
            this._wcfClient = new UpdateWebServiceWCF();
            // The service URL comes from application settings, so it is the same for every
            // instance.
            this._wcfClient.Url = Properties.Settings.Default.SDesign_Update_Portal_UpdateWebServiceWCF;
        }

        public PortalUpdateSource(UpdateType type, Version currentVersion, WebProxy proxy)
            : this(type, currentVersion)
        {
            // A null proxy leaves the client's default proxy setting unchanged.
            if (proxy == null)
            {
                return;
            }
            this._wcfClient.Proxy = proxy;
        }

        #endregion Constructors 

        #region Properties (1) 

        public UpdateType Type
        {
            get { return this._type; }
        }

        #endregion Properties 

        #region Methods (6) 

        // Public Methods (4) 

        public void Notify(Version version, UpdateEvents infoKey)
        {
            // Sends the event name paired with a local timestamp. The timestamp uses the current
            // culture's short-date and long-time formats, and any exception, including a network
            // failure, is discarded.
            try
            {
                string time = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
                string infoKeystring = infoKey.ToString();
                var xarr = new string[2] { infoKeystring, time };

                this._wcfClient.Notify(PortalUpdateTypeMap.GetSuzyId(this._type), version.ToString(), this.DeviceId, xarr);
            }
            catch (Exception) { }
        }

        public void Notify(Version version, string msg)
        {
            try
            {
                // The message is sent as the pair "Msg" and the text, and errors are ignored as in
                // the other overload.
                this._wcfClient.Notify(PortalUpdateTypeMap.GetSuzyId(this._type), version.ToString(), this.DeviceId, new string[] { "Msg", msg });
            }
            catch (Exception) { }
        }

        public string GetName(Guid guid)
        {
            // Fetches the full product-group list from the service on each call and returns the
            // first matching name, or an empty string if none matches.
            foreach (ProductGroupInfo group in this._wcfClient.GetProductGroups())
            {
                if (guid.Equals(group.oid))
                    return group.name;
            }
            return string.Empty;
        }

        public IList<IUpdatePackage> GetUpdatePackages(Version versionInstalled)
        {
            var packages = new List<IUpdatePackage>();

            Version versionNext = versionInstalled;
            UpdateResult result;
            do
            {

                // Asks for the update that follows versionNext. For example, installed 1.0 gives
                // 1.1, then querying 1.1 gives 1.2, and a failed query for 1.2 ends the walk with
                // the list [1.1, 1.2].
                result = this._wcfClient.GetAvailableUpdate(PortalUpdateTypeMap.GetSuzyId(this._type), versionNext.ToString(),
                                                            this.DeviceId, string.Empty, string.Empty);
                // The walk stops on a null result, a non-success result or a missing update
                // record. Service exceptions are not caught and leave this method.
                if (result == null || result.ResultType != ResultTypes.Success || result.Update == null)
                    break;

                // Every package records the version installed at the start, not the version that
                // preceded it in the chain.
                packages.Add(new PortalUpdatePackage(this._wcfClient, result,
                                                                   PortalUpdateTypeMap.GetSuzyId(this._type), this.DeviceId, versionInstalled));
                // The returned version becomes the next query. The loop condition holds whenever
                // it is reached, so the loop ends only through the break above.
                versionNext = new Version(result.Update.Version);

            } while (result.ResultType == ResultTypes.Success);

            return packages;
        }

        /// <summary>
        /// Writes host and per-adapter details to the console.
        /// </summary>
        private static void DisplayTypeAndAddress()
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            var adapters = NetworkInterface.GetAllNetworkInterfaces();

            Console.WriteLine("Interface information for {0}.{1}     ", properties.HostName, properties.DomainName);

            foreach (var adapter in adapters)
            {
                adapter.GetIPProperties();

                Console.WriteLine(adapter.Description);
                Console.WriteLine(string.Empty.PadLeft(adapter.Description.Length, '='));
                Console.WriteLine("  Interface type .......................... : {0}", adapter.NetworkInterfaceType);
                Console.WriteLine("  Physical Address ........................ : {0}",
                                  adapter.GetPhysicalAddress().ToString());
                Console.WriteLine("  Is receive only.......................... : {0}", adapter.IsReceiveOnly);
                Console.WriteLine("  Multicast................................ : {0}", adapter.SupportsMulticast);
                Console.WriteLine("  OpStatus................................ : {0}", adapter.OperationalStatus);
                Console.WriteLine("  os................................ : {0}", Environment.OSVersion);
                Console.WriteLine();
            }
        }

        private static string GetDeviceID()
        {
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();

            // With no adapters, this message text itself becomes the device ID.
            if (adapters == null || adapters.Length < 1)
                return "No network interfaces found!";

            foreach (var adapter in adapters)
            {
                // The physical address of the first adapter that is up is used.
                if (adapter.OperationalStatus == OperationalStatus.Up)
                    return adapter.GetPhysicalAddress().ToString();
            }

            // A fixed string is returned when no adapter is up.
            return "11223344556677";
        }

        #endregion Methods 
    }
}
