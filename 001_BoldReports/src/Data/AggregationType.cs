namespace BoldReports.Data
{
    /// <summary>
    /// Aggregate function that the query builder applies to a field
    /// </summary>
    public enum AggregationType
    {
        /// <summary>
        /// No aggregate
        /// </summary>
        None = 0,

        /// <summary>
        /// Sum of the values
        /// </summary>
        Sum = 1,

        /// <summary>
        /// Average of the values
        /// </summary>
        Avg = 2,

        /// <summary>
        /// Count of the values
        /// </summary>
        Count = 3,

        /// <summary>
        /// Count of the distinct values
        /// </summary>
        CountDistinct = 4,

        /// <summary>
        /// Smallest value
        /// </summary>
        Min = 5,

        /// <summary>
        /// Largest value
        /// </summary>
        Max = 6,

        /// <summary>
        /// Standard deviation of a sample
        /// </summary>
        StDev = 7,

        /// <summary>
        /// Standard deviation of the population
        /// </summary>
        StDevP = 8,

        /// <summary>
        /// Variance of a sample
        /// </summary>
        Var = 9,

        /// <summary>
        /// Variance of the population
        /// </summary>
        VarP = 10
    }
}
