namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Effects of the text of a chart element, as the TextEffect style of the report definition names them.
    /// </summary>
    internal enum TextEffects
    {
        None,
        Shadow,
        Emboss,
        Embed,
        Frame,
        Default
    }
}
