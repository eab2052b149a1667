/*
 * Two recommendation kinds; Energetic is 0 and Economic is 1.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    public enum RecommendationType
    {
        Energetic,
        Economic
    }
}
