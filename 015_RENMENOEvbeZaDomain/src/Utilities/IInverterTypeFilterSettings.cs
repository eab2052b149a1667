/*
 * Read-only switches for inverter filtering. Include flags select product families, Limit and
 * Exclude flags select device traits, and Restrict flags apply location or relevance.
 */
namespace RENMENO.EvbeZa.Domain.Utilities {
    public interface IInverterTypeFilterSettings {
        bool IncludeSunnyBoy { get; }
        bool IncludeSunnyMiniCentral { get; }
        bool IncludeSunnyTripower { get; }
        bool IncludeSunnyCentral { get; }
        bool LimitToTransformerDevices { get; }
        bool LimitToReacPowerDevices { get; }
        bool LimitToIndoorDevices { get; }
        bool ExcludeTransformerDevices { get; }
        bool LimitToMultiStringDevices { get; }
        bool LimitToOutdoorDevices { get; }
        bool RestrictByLocation { get; }
        bool RestrictByRelevance { get; }
    }
}
