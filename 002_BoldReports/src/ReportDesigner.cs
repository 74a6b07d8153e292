/*
 * Server-side control for the report designer. It holds a ReportDesignerProperties model, emits an
 * empty div whose id is the control id, and lists the client widget names the designer depends on.
 * These overrides supply the Control base class with the model, tag, plugin name and dependency
 * list. CreateContainer returns the element as an HtmlString, and RenderControl writes the same
 * markup to Output.
 */
#region Using directives
using Microsoft.AspNetCore.Html;
using System;
using System.Collections.Generic;
using System.Text;
using BoldReports.Models;
using BoldReports.Models.ReportDesigner;
#endregion

namespace BoldReports
{
    [Serializable()]
    public class ReportDesigner : Control
    {
        #region Default properties and methods

        /// <summary>
        /// This stays null unless the two-argument constructor or the property setter assigns it.
        /// Builders that write through ReportDesignerModel need it set first, or they throw.
        /// </summary>
        private Models.ReportDesignerProperties reportmodel = null;

        public Models.ReportDesignerProperties ReportDesignerModel
        {
            get
            {
                return reportmodel;
            }
            set
            {
                reportmodel = value;
            }
        }
        public override string TagName { get { return "div"; } }

        public override string PluginName { get { return "boldReportDesigner"; } }

        /// <summary>
        /// Exposes the designer model to the base class as a plain object, returning null when no
        /// model has been assigned.
        /// </summary>
        protected override object Model
        {
            get
            {
                return ReportDesignerModel;
            }
        }
        #endregion

        #region constructors

        public ReportDesigner()
        {

        }

        public ReportDesigner(string id)
            : this()
        {
            ID = id;
        }

        public ReportDesigner(string id, ReportDesignerProperties designerModel)
            : this()
        {
            ID = id;
            reportmodel = designerModel;
        }

        #endregion
        public override HtmlString CreateContainer(string controlId)
        {
            return new HtmlString(RenderElement(controlId));
        }

        /// <summary>
        /// Initializes a new dependent instance with dependent controls
        /// </summary>
        /// <returns>List of string</returns>

        protected override List<string> GetDependentControl()
        {
            List<string> dependentScripts = base.GetDependentControl();
            // These names are appended after the base list's entries, so the base dependencies
            // come first in the result.
            List<string> controls = new List<string>() { "Accordion", "AutoComplete", "Button", "Chart", "CheckBox", "ColorPicker", "DatePicker", "DateTimePicker", "DateRangePicker", "Dialog", "Draggable", "DropDownList", "FileExplorer", "Grid", "ListBox", "ListView", "MaskEdit", "Menu", "RadioButton", "ReportViewer", "Tab", "TimePicker", "Toolbar", "Tooltip", "UploadBox", "WaitingPopup", "BulletGraph", "Splitter", "Treeview", "SplitButton", "CircularGauge", "LinearGauge", "BulletGraph", "Editor", "Pager", "Slider", "Scroller" };
            dependentScripts.AddRange(controls);
            return dependentScripts;
        }


        /// <summary>
        /// Adds nothing beyond the base class's script content.
        /// </summary>
        protected override string BuildScriptContent(string jsonContent)
        {
            return base.BuildScriptContent(jsonContent);
        }

        public override void RenderControl(string controlId)
        {
            Output.Write(RenderElement(controlId));
        }

        private string RenderElement(string controlId)
        {
            StringBuilder builder = new StringBuilder();
            // For controlId "designer" this yields <div id="designer"></div>, and the same markup
            // comes from both CreateContainer and RenderControl.
            builder.Append("<").Append(TagName).Append(" id=\"").Append(controlId + "\"></").Append(TagName).Append(">");
            return builder.ToString();
        }
    }
}
