/*
 * Celsius is 0 and Fahrenheit is 1, as int values.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum TemperatureScale : int
    {
        Celsius,
        Fahrenheit
    }
}
