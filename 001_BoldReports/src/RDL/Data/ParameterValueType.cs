namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Kinds of value a report parameter expression gives.
    /// </summary>
    internal enum ParameterValueType
    {
        /// <summary>
        /// A default value.
        /// </summary>
        DefaultValue,

        /// <summary>
        /// The label of a default value.
        /// </summary>
        DefaultLabel,

        /// <summary>
        /// An available (valid) value.
        /// </summary>
        ValidValue,

        /// <summary>
        /// The label of an available (valid) value.
        /// </summary>
        ValidLabel
    }
}
