/*
 * Three formats numbered 0 to 2 in order; CSV is 0.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum WeatherDataFormat : int
    {
        CSV,
        EPW,
        Meteonorm
    }
}
