/*
 * Maps each update type to the portal's product ID string in both directions, using a fixed list
 * of six pairs. Each type and each ID appears once in that list. The source uses it to build
 * service requests, and the package uses it to read back its type.
 */
namespace RENMENO.EvbeZa.Update.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class PortalUpdateTypeMap
    {
        private UpdateType Type { get; set; }
        private String SusyId { get; set; }

        static readonly IList<PortalUpdateTypeMap> typeMap = new List<PortalUpdateTypeMap>
            {
                new PortalUpdateTypeMap(UpdateType.SoftwareUpdate, "177"),
                new PortalUpdateTypeMap(UpdateType.DatabaseUpdate, "178"),
                new PortalUpdateTypeMap(UpdateType.DocumentUpdate, "179"),
                new PortalUpdateTypeMap(UpdateType.ConsumptionData, "194"),
                new PortalUpdateTypeMap(UpdateType.WeatherData, "195"),
                new PortalUpdateTypeMap(UpdateType.UpdateMessage, "197"),
            };
        
        private PortalUpdateTypeMap (UpdateType type, string susyId)
        {
            Type = type;
            SusyId = susyId;
        }

        public static UpdateType GetUpdateType(string susyId)
        {
            // Single throws InvalidOperationException when no entry matches. An unknown ID or an
            // unlisted type therefore raises an error instead of returning a default.
            return typeMap.Single(item => item.SusyId == susyId).Type;
        }

        public static string GetSuzyId(UpdateType type)
        {
            return typeMap.Single(item => item.Type == type).SusyId;
        }
    
    }
}
