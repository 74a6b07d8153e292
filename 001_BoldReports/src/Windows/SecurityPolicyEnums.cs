/*
 * Value sets of SecurityOptions (joined from 005 Windows/SecurityOptions.cs).
 */
namespace BoldReports.Windows
{
    using System;

    /// <summary>
    /// Where the content of report items is sanitized.
    /// </summary>
    [Flags]
    public enum ContentSanitization
    {
        None = 0,
        Processing = 1,
        Export = 2
    }

    /// <summary>
    /// Which hyperlinks of report items are kept.
    /// </summary>
    public enum HyperlinkMode
    {
        Allow,
        AllowedSchemes,
        BlockedSchemes
    }
}
