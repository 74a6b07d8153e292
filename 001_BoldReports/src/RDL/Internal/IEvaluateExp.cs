namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// A part of a parsed expression that yields its value when evaluated.
    /// </summary>
    internal interface IEvaluateExp
    {
        /// <summary>
        /// Evaluates the expression part and returns its value.
        /// </summary>
        object Evaluate();
    }
}
