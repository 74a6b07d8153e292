namespace BoldReports.Web
{
    using BoldReports.Web.ReportDesigner;

    /// <summary>
    /// The interface a Report Designer end-point controller implements to keep the designer's items.
    /// </summary>
    public interface IReportDesignerController
    {
        /// <summary>
        /// Gets an item stored for the designer.
        /// </summary>
        /// <param name="key">The designer token.</param>
        /// <param name="itemId">The item name.</param>
        /// <returns>The item data, or the error message when it cannot be read.</returns>
        ResourceInfo GetData(string key, string itemId);

        /// <summary>
        /// Stores an item for the designer.
        /// </summary>
        /// <param name="key">The designer token.</param>
        /// <param name="itemId">The item name.</param>
        /// <param name="itemData">The item data or the uploaded file.</param>
        /// <param name="errMsg">The error message when the item cannot be stored.</param>
        /// <returns>True when the item is stored.</returns>
        bool SetData(string key, string itemId, ItemInfo itemData, out string errMsg);
    }
}
