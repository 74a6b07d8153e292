/*
 * Configures a ReportDesigner's property model through chained calls. Every setter writes into
 * reportDesigner.ReportDesignerModel and returns the same builder. Plain values are assigned
 * directly. Toolbar, configure pane and permission settings are created fresh, attached to the
 * model, and handed to a sub-builder inside the caller's lambda, so the lambda edits the object
 * already attached. Extension lists are either given whole or built by a sub-builder whose Add
 * appends to a list already installed on the model.
 */
using System.Collections.Generic;
using BoldReports.Models;
using BoldReports.Models.ReportDesigner;
using System;

namespace BoldReports
{
    /// <summary>
    /// Represents the ReportDesigner builder class
    /// </summary>
    public class ReportDesignerPropertiesBuilder : IPropertiesBuilder
    {
        /// <summary>
        /// Represents the ReportDesigner model class
        /// </summary>
        private ReportDesigner reportDesigner;

        /// <summary>
        /// Initializes a new builder instance with ReportDesignerProperties model
        /// </summary>
        /// <param name="reportDesigner"></param>
        public ReportDesignerPropertiesBuilder(ReportDesigner reportDesigner)
        {
            // Every setter dereferences this designer and its ReportDesignerModel, so both must be
            // non-null before any configuration call.
            this.reportDesigner = reportDesigner;
        }

        /// <summary>
        /// This leaves reportDesigner unset, so setters, Render and ToHtmlString all need a builder
        /// made with the other constructor.
        /// </summary>
        public ReportDesignerPropertiesBuilder()
        {
        }

        /// <summary>
        /// Assigns the value as given, with no check. Like every scalar setter here, calling it
        /// twice keeps only the last value.
        /// </summary>
        public ReportDesignerPropertiesBuilder ServiceUrl(string serviceUrl)
        {
            reportDesigner.ReportDesignerModel.ServiceUrl = serviceUrl;
            return this;
        }

        public ReportDesignerPropertiesBuilder Locale(string locale)
        {
            reportDesigner.ReportDesignerModel.Locale = locale;
            return this;
        }
         
        public ReportDesignerPropertiesBuilder FontNames(string[] fontArray)
        {
            reportDesigner.ReportDesignerModel.FontNames = fontArray;
            return this;
        }

        public ReportDesignerPropertiesBuilder WaitingPopupTemplate(string template)
        {
            reportDesigner.ReportDesignerModel.WaitingPopupTemplate = template;
            return this;
        }
        public ReportDesignerPropertiesBuilder EnableImpersonate(bool enableImpersonate)
        {
            reportDesigner.ReportDesignerModel.EnableImpersonate = enableImpersonate;
            return this;
        }


        public ReportDesignerPropertiesBuilder ReportPath(string reportpath)
        {
            reportDesigner.ReportDesignerModel.ReportPath = reportpath;
            return this;
        }

        public ReportDesignerPropertiesBuilder ReportServerUrl(string reportServerUrl)
        {
            reportDesigner.ReportDesignerModel.ReportServerUrl = reportServerUrl;
            return this;
        }

        public ReportDesignerPropertiesBuilder ServiceAuthorizationToken(string serviceAuthorizationToken)
        {
            reportDesigner.ReportDesignerModel.ServiceAuthorizationToken = serviceAuthorizationToken;
            return this;
        }

        /// <summary>
        /// Replaces any earlier toolbar settings with a new object before the lambda runs, so
        /// values from a previous call are lost rather than merged.
        /// </summary>
        public ReportDesignerPropertiesBuilder ToolbarSettings(Action<DesignerToolbarSettingsBuilder> toolbarSettings)
        {
            ToolbarSettings toolbar = new ToolbarSettings();
            reportDesigner.ReportDesignerModel.ToolbarSettings = toolbar;
            DesignerToolbarSettingsBuilder toolbarBuilder = new DesignerToolbarSettingsBuilder(toolbar);

            // Even with a null lambda, a default ToolbarSettings stays attached to the model.
            if (toolbarSettings != null)
            {
                toolbarSettings(toolbarBuilder);
            }
            return this;
        }

        /// <summary>
        /// Follows the same pattern as ToolbarSettings: each call resets the configure pane
        /// settings, even when the lambda is null.
        /// </summary>
        public ReportDesignerPropertiesBuilder ConfigurePaneSettings(Action<ConfigurePaneSettingsBuilder> configurePaneSettings)
        {
            ConfigurePaneSettings configurePane = new ConfigurePaneSettings();
            reportDesigner.ReportDesignerModel.ConfigurePaneSettings = configurePane;
            ConfigurePaneSettingsBuilder configurePaneSettingsBuilder = new ConfigurePaneSettingsBuilder(configurePane);

            if (configurePaneSettings != null)
            {
                configurePaneSettings(configurePaneSettingsBuilder);
            }
            return this;
        }

        public ReportDesignerPropertiesBuilder ReportType(ReportDesignerEnums.ReportType reportType)
        {
            reportDesigner.ReportDesignerModel.ReportType = reportType;
            return this;
        }

        public ReportDesignerPropertiesBuilder ReportVersion(ReportDesignerEnums.ReportVersion reportVersion)
        {
            reportDesigner.ReportDesignerModel.ReportVersion = reportVersion;
            return this;
        }

        /// <summary>
        /// Attaches a new PermissionSettings first, so the lambda's DataSet and DataSource calls
        /// write into the object the model already holds.
        /// </summary>
        public ReportDesignerPropertiesBuilder PermissionSettings(Action<PermissionSettingsBuilder> permission)
        {
            PermissionSettings permissionSettings = new PermissionSettings();
            reportDesigner.ReportDesignerModel.PermissionSettings = permissionSettings;
            PermissionSettingsBuilder permissionSettingsBuilder = new PermissionSettingsBuilder(permissionSettings);

            if (permission != null)
            {
                permission(permissionSettingsBuilder);
            }
            return this;
        }

        /// <summary>
        /// This and the event setters below store the string on the model as given, with no
        /// validation.
        /// </summary>
        public ReportDesignerPropertiesBuilder Destroy(string destroy)
        {
            reportDesigner.ReportDesignerModel.Destroy = destroy;
            return this;
        } 
        
        public ReportDesignerPropertiesBuilder AjaxBeforeLoad(string ajaxBeforeLoad)
        {
            reportDesigner.ReportDesignerModel.AjaxBeforeLoad = ajaxBeforeLoad;
            return this;
        }

        public ReportDesignerPropertiesBuilder AjaxError(string ajaxError)
        {
            reportDesigner.ReportDesignerModel.AjaxError = ajaxError;
            return this;
        }

        public ReportDesignerPropertiesBuilder AjaxSuccess(string ajaxSuccess)
        {
            reportDesigner.ReportDesignerModel.AjaxSuccess = ajaxSuccess;
            return this;
        }

        public ReportDesignerPropertiesBuilder Create(string create)
        {
            reportDesigner.ReportDesignerModel.Create = create;
            return this;
        }

        public ReportDesignerPropertiesBuilder OpenReportClick(string openReportClick)
        {
            reportDesigner.ReportDesignerModel.OpenReportClick = openReportClick;
            return this;
        }

        public ReportDesignerPropertiesBuilder NewDataClick(string newDataClick)
        {
            reportDesigner.ReportDesignerModel.NewDataClick = newDataClick;
            return this;
        }
         
        public ReportDesignerPropertiesBuilder PreviewReport(string previewReport)
        {
            reportDesigner.ReportDesignerModel.PreviewReport = previewReport;
            return this;
        } 
        
        public ReportDesignerPropertiesBuilder ReportModified(string reportModified)
        {
            reportDesigner.ReportDesignerModel.ReportModified = reportModified;
            return this;
        }

        public ReportDesignerPropertiesBuilder ReportOpened(string reportOpened)
        {
            reportDesigner.ReportDesignerModel.ReportOpened = reportOpened;
            return this;
        }

        public ReportDesignerPropertiesBuilder ReportSaved(string reportSaved)
        {
            reportDesigner.ReportDesignerModel.ReportSaved = reportSaved;
            return this;
        }

        public ReportDesignerPropertiesBuilder ToolbarRendering(string toolbarRendering)
        {
            reportDesigner.ReportDesignerModel.ToolbarRendering = toolbarRendering;
            return this;
        }

        public ReportDesignerPropertiesBuilder SaveReportClick(string saveReportClick)
        {
            reportDesigner.ReportDesignerModel.SaveReportClick = saveReportClick;
            return this;
        }

        public ReportDesignerPropertiesBuilder ToolbarClick(string toolbarClick)
        {
            reportDesigner.ReportDesignerModel.ToolbarClick = toolbarClick;
            return this;
        }

        public ReportDesignerPropertiesBuilder ExtensionLocaleChanged(string extensionLocaleChanged)
        {
            reportDesigner.ReportDesignerModel.ExtensionLocaleChanged = extensionLocaleChanged;
            return this;
        }

        /// <summary>
        /// The sub-builder's constructor installs a new empty list on the model. Any earlier
        /// extensions, including a list set by the other overload, are dropped, and only modules
        /// that the lambda completes with Add end up in the list.
        /// </summary>
        public ReportDesignerPropertiesBuilder ReportItemExtensions(Action<ReportItemExtensionBuilder> reportItemExtensions)
        {
            ReportItemExtensionsModule reportItemExtension = new ReportItemExtensionsModule();
            // A lambda calling Name("a").Add() and then Name("b").Add() leaves two entries. Values
            // set after the last Add stay on a module that is never appended.
            ReportItemExtensionBuilder reportItemExtensionsBuilder = new ReportItemExtensionBuilder(reportItemExtension, reportDesigner);
            {
                if (reportItemExtensions != null)
                {
                    reportItemExtensions(reportItemExtensionsBuilder);
                }
            }
            return this;
        }

        /// <summary>
        /// Assigns the caller's list itself, so later changes to that list show in the model. A
        /// later call to the lambda overload replaces it.
        /// </summary>
        public ReportDesignerPropertiesBuilder ReportItemExtensions(List<ReportItemExtensionsModule> reportItemExtensions)
        {
            reportDesigner.ReportDesignerModel.ReportItemExtensions = reportItemExtensions;
            return this;
        }

        /// <summary>
        /// Works like the lambda overload of ReportItemExtensions: ReportDataExtensionBuilder puts
        /// a new list on the model, and its Add appends the current module and starts a fresh one.
        /// </summary>
        public ReportDesignerPropertiesBuilder ReportDataExtensions(Action<ReportDataExtensionBuilder> reportDataExtensions)
        {
            ReportDataExtensionsModule reportDataExtension = new ReportDataExtensionsModule();
            ReportDataExtensionBuilder reportDataExtensionsBuilder = new ReportDataExtensionBuilder(reportDataExtension, reportDesigner);
            {
                if (reportDataExtensions != null)
                {
                    reportDataExtensions(reportDataExtensionsBuilder);
                }
            }
            return this;
        }

        /// <summary>
        /// Whichever overload of ReportDataExtensions runs last decides the model's list.
        /// </summary>
        public ReportDesignerPropertiesBuilder ReportDataExtensions(List<ReportDataExtensionsModule> reportDataExtensions)
        {
            reportDesigner.ReportDesignerModel.ReportDataExtensions = reportDataExtensions;
            return this;
        }

        
        /// <summary>
        /// Renders control without dependency script reference
        /// </summary>
        public void Render()
        {
            // Passes rendering to the designer control, so settings should all be made before this
            // call.
            reportDesigner.Render();
        }

        /// <summary>
        /// Render control as a string in a razor view
        /// </summary>
        /// <returns>HTML as string</returns>
        public string ToHtmlString()
        {
            // Uses the same delegation as Render but returns the markup as a string for a Razor
            // view.
            return reportDesigner.ToHtmlString();
        }
    }
}
