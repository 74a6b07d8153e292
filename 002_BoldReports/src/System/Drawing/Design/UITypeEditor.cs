/*
 * Stand-in for System.Drawing.Design.UITypeEditor of the .NET Framework's design-time support,
 * which net8.0 lacks outside Windows Forms. The models name it only in [Editor] attributes.
 */
namespace System.Drawing.Design
{
    /// <summary>
    /// Base of the design-time value editors named by [Editor] attributes.
    /// </summary>
    internal class UITypeEditor
    {
    }
}
