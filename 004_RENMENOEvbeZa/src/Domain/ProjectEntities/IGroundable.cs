namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    /// <summary>
    /// The three flags are separate booleans, so more than one can be set at once.
    /// </summary>
    public interface IGroundable
    {
        /// <summary>
        /// Create a grounding point at the middle of the generator
        /// </summary>
        bool IsGeneratorGroundRequired { get; set; }
        /// <summary>
        /// Create a grounding point at the south pole (-) of the generator (only UL-standard)
        /// </summary>
        bool IsNegativeGeneratorGroundRequired { get; set; }
        /// <summary>
        /// Create a grounding point at the north pole (+)  of the generator (only UL-standard)
        /// </summary>
        bool IsPositiveGeneratorGroundRequired { get; set; }
    }
}
