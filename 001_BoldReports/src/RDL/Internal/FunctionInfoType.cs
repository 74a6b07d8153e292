namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Kinds of function an expression holds.
    /// </summary>
    internal enum FunctionInfoType
    {
        /// <summary>
        /// An aggregate over the given scope.
        /// </summary>
        None,

        /// <summary>
        /// An aggregate with a third (recursive) argument.
        /// </summary>
        RecursiveAggregate,

        /// <summary>
        /// RunningValue.
        /// </summary>
        RunningValueAggregate,

        /// <summary>
        /// InScope.
        /// </summary>
        InScope,

        /// <summary>
        /// RowNumber.
        /// </summary>
        RowNumber,

        /// <summary>
        /// HideDuplicate.
        /// </summary>
        HideDuplicate,

        /// <summary>
        /// Level.
        /// </summary>
        Level,

        /// <summary>
        /// Previous.
        /// </summary>
        Previous
    }
}
