namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// The types a check result can have.
    /// </summary>
    // Attention: Please do not change the values of the enum members once they are fixed. Serialized results only
    // contain the numeric value of the enum member, so loading a serialized result will fail if we change the numbers
    public enum CheckResultType
    {
        /// <summary>
        /// A result with no problems at all. This equals to no results at all, but is included for completeness.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// An informational message that does not mark an actual problem, but something that is worth reporting.
        /// </summary>
        Info = 1,

        /// <summary>
        /// A warning, equals to a small problem that can and should be fixed.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// A severe problem that may lead to overall malfunctions of the toolchain or wrong results and must
        /// be fixed as soon as possible.
        /// </summary>
        Danger = 3,
    }
}
