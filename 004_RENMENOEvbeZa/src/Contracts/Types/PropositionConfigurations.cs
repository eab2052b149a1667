/*
 * Three settings numbered 0 to 2 in order; Fastest is 0.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum PropositionConfigurations
    {
        Fastest,
        Default,
        Best
    }
}
