namespace RENMENO.EvbeZa.Domain.ProjectState {
    /// <summary>
    /// Ordered project item state enum, so children have an natural higher priority
    /// </summary>
    public enum ProjectItemState
    {
        /// <summary>
        /// Values are ordered by severity so a larger value wins when states are combined;
        /// Undefined is 0, the default.
        /// </summary>
        Undefined = 0,


        // Successful states
        Ok = 200,
        /// <summary>
        /// Gaps between values leave room for new states without renumbering.
        /// </summary>
        PartlyOk = 300,

        // States which are not successful at all but not directly erroneous and needs to be considered 
        Hint = 400,
        Finished = 500,
        InProgress = 600,

        // States, which would mark the project as invalid
        Warning = 700,
        Error = 800,
        /// <summary>
        /// SystemError is the highest value and outranks every other state.
        /// </summary>
        SystemError = 1000
    }
}
