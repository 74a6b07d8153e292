namespace BoldReports
{
    /// <summary>
    /// A fluent builder of a control's properties that renders the control.
    /// </summary>
    public interface IPropertiesBuilder
    {
        /// <summary>
        /// Writes the control's container to the view and registers its script.
        /// </summary>
        void Render();

        /// <summary>
        /// Returns the control's container and registers its script.
        /// </summary>
        string ToHtmlString();
    }
}
