/*
 * Attribute names of the report definition schema.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Names of report definition attributes.
    /// </summary>
    internal static class AttributeName
    {
        internal const string Name = "Name";
    }
}
