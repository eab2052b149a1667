namespace RENMENO.EvbeZa.CalculationLib
{
    /// <summary>
    /// Index of an inverter input (MPP tracker).
    /// </summary>
    public enum eInputIndex
    {
        A = 0,
        B = 1,
        C = 2
    }
}
