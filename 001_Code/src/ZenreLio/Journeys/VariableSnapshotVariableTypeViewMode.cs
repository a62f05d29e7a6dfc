namespace ZenreLio.Journeys
{
    /// <summary>
    /// How to filter variables in snapshot
    /// </summary>
    public enum VariableSnapshotVariableTypeViewMode
    {
        /// <summary>
        /// Show all variables
        /// </summary>
        All                 = 0,
        /// <summary>
        /// Show only global variables
        /// </summary>
        GlobalVariables     = 1,
        /// <summary>
        /// Show only changed objects
        /// </summary>
        ChangedObjects      = 2,
    }
}
