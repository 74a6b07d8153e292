/*
 * Sets the dataset and data source permission values on a PermissionSettings object supplied by
 * its owner, returning the builder from each setter so calls chain.
 */
using BoldReports.Models.ReportDesigner;

namespace BoldReports
{
    /// <summary>
    /// Represents the Permission class
    /// </summary>
    public class PermissionSettingsBuilder
    {
        PermissionSettings permissionSettings = new PermissionSettings();
        /// <summary>
        /// The instance passed here replaces the one from the field initializer, so changes land on
        /// the caller's object.
        /// </summary>
        public PermissionSettingsBuilder(PermissionSettings permissionSettings)
        {
            this.permissionSettings = permissionSettings;
        }

        public PermissionSettingsBuilder DataSet(BoldReports.ReportDesignerEnums.Permission value)
        {
            permissionSettings.DataSet = value;
            return this;
        }

        public PermissionSettingsBuilder DataSource(BoldReports.ReportDesignerEnums.Permission value)
        {
            permissionSettings.DataSource = value;
            return this;
        }
    }
}
