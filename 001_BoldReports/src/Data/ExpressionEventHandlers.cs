namespace BoldReports.Data
{
    /// <summary>
    /// Parses an expression that has been defined as part of the RDL file
    /// </summary>
    /// <param name="expression">Expression text of the RDL file</param>
    /// <returns>Parsed expression</returns>
    public delegate string ParseExpressionEventHandler(string expression);

    /// <summary>
    /// Evaluates an expression that has been defined as part of the RDL file
    /// </summary>
    /// <param name="expression">Expression text of the RDL file</param>
    /// <returns>Value of the expression</returns>
    public delegate object EvaluateExpressionEventHandler(string expression);
}
