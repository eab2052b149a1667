/*
 * Holds boolean switches for filtering inverter types by product line, device features, location
 * and relevance, and makes independent copies of them. Clone copies from this instance and
 * CloneFrom copies from any IInverterTypeFilterSettings; both set the same twelve flags, so a flag
 * added to the interface must be added to both, or copies will leave it false.
 */
#region Using

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System;

#endregion

namespace RENMENO.EvbeZa.Domain.Utilities
{
    public class InverterTypeFilterSettings : IInverterTypeFilterSettings, ICloneableEntity, ICloneable
    {
        #region IInverterTypeFilterSettings Members

        public bool IncludeSunnyBoy { get; set; }

        public bool IncludeSunnyMiniCentral { get; set; }

        public bool IncludeSunnyTripower { get; set; }

        public bool IncludeSunnyCentral { get; set; }

        public bool LimitToTransformerDevices { get; set; }

        public bool LimitToReacPowerDevices { get; set; }

        public bool LimitToIndoorDevices { get; set; }

        /// <summary>
        /// This flag and LimitToTransformerDevices are stored independently; nothing in this class
        /// stops both from being true.
        /// </summary>
        public bool ExcludeTransformerDevices { get; set; }

        public bool LimitToMultiStringDevices { get; set; }

        public bool LimitToOutdoorDevices { get; set; }

        public bool RestrictByLocation { get; set; }

        public bool RestrictByRelevance { get; set; }

        #endregion

        /// <summary>
        /// The ICloneable signature types the result as object, so a caller needs a cast to use it
        /// as settings. Every member is a bool, so the copy shares no state with the source.
        /// </summary>
        public object Clone()
        {
            return new InverterTypeFilterSettings
            {
                IncludeSunnyBoy = IncludeSunnyBoy,
                IncludeSunnyMiniCentral = IncludeSunnyMiniCentral,
                IncludeSunnyTripower = IncludeSunnyTripower,
                IncludeSunnyCentral = IncludeSunnyCentral,
                LimitToTransformerDevices = LimitToTransformerDevices,
                LimitToReacPowerDevices = LimitToReacPowerDevices,
                LimitToIndoorDevices = LimitToIndoorDevices,
                ExcludeTransformerDevices = ExcludeTransformerDevices,
                LimitToMultiStringDevices = LimitToMultiStringDevices,
                LimitToOutdoorDevices = LimitToOutdoorDevices,
                RestrictByLocation = RestrictByLocation,
                RestrictByRelevance = RestrictByRelevance
            };
        }

        /// <summary>
        /// Static counterpart of Clone that accepts any implementation of the interface and always
        /// yields a concrete InverterTypeFilterSettings. Each flag is read from the argument, so it
        /// must not be null.
        /// </summary>
        public static InverterTypeFilterSettings CloneFrom(IInverterTypeFilterSettings from)
        {
            return new InverterTypeFilterSettings
            {
                IncludeSunnyBoy = from.IncludeSunnyBoy,
                IncludeSunnyMiniCentral = from.IncludeSunnyMiniCentral,
                IncludeSunnyTripower = from.IncludeSunnyTripower,
                IncludeSunnyCentral = from.IncludeSunnyCentral,
                LimitToTransformerDevices = from.LimitToTransformerDevices,
                LimitToReacPowerDevices = from.LimitToReacPowerDevices,
                LimitToIndoorDevices = from.LimitToIndoorDevices,
                ExcludeTransformerDevices = from.ExcludeTransformerDevices,
                LimitToMultiStringDevices = from.LimitToMultiStringDevices,
                LimitToOutdoorDevices = from.LimitToOutdoorDevices,
                RestrictByLocation = from.RestrictByLocation,
                RestrictByRelevance = from.RestrictByRelevance
            };
        }
    }
}
