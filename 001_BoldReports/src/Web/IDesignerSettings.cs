namespace BoldReports.Web
{
    /// <summary>
    /// The interface a Report Designer controller implements to adjust the designer settings sent by the client.
    /// </summary>
    public interface IDesignerSettings
    {
        /// <summary>
        /// Adjusts the designer settings when the designer initializes.
        /// </summary>
        /// <param name="designerSettings">The designer settings.</param>
        void InitializeSettings(DesignerSettings designerSettings);
    }
}
