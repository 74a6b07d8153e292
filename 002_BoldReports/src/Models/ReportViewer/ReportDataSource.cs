using System;
using System.ComponentModel;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using System.Collections.Generic;
using BoldReports.TagHelpers;

namespace BoldReports.Models.ReportViewer
{
    /// <summary>
    /// Accepts the data source(s) that will be used to populate the report's dataset(s).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [HtmlTargetElement("b-data-sources", ParentTag = "bold-report-viewer")]
    public class ReportDataSource : ReportsTagHelper
    {
        #region Private Variables

        private string name;
        private object value;

        #endregion

        #region Constructor

        [Microsoft.Extensions.DependencyInjection.ActivatorUtilitiesConstructor]
        public ReportDataSource()
        {

        }

        public ReportDataSource(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Sets the name of the report datasource as in the report.
        /// </summary>
        /// <example>
        /// This example will show how to set the data source value to the report.
        /// <code>
        /// <![CDATA[
        ///  //Sets DataSource from Collection //To make WebForm works React and Vue Script Tag Should be used.
        /// @{
        ///     var datasource = new List<object>();
        ///     datasource.Add(new { Order_ID = 10248, Employee_ID = 5, CustomerName = "Vins et alcools Chevalier", Ship_Country = "France", Order_Amount = 440 });
        ///     datasource.Add(new { Order_ID = 10249, Employee_ID = 6, CustomerName = "Toms Spezialitäten", Ship_Country = "Germany", Order_Amount = 1863.4 });
        ///     datasource.Add(new { Order_ID = 10250, Employee_ID = 4, CustomerName = "Hanari Carnes", Ship_Country = "Brazil", Order_Amount = 1552.6 });
        ///     datasource.Add(new { Order_ID = 10251, Employee_ID = 3, CustomerName = "Victuailles en stock", Ship_Country = "France", Order_Amount = 654.06 });
        ///     datasource.Add(new { Order_ID = 10252, Employee_ID = 4, CustomerName = "Suprêmes délices", Ship_Country = "Belgium", Order_Amount = 3597.9 });
        ///
        /// }
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        ///            .DataSources(rds => rds.Name("AdventureWorks_DataSet").Value(datasource))
        ///            .Render()
        /// 
        /// //Sets DataSource from JSON
        /// @Html.EJS().Report("container").Height("1000px").Width("100%").ServiceUrl("/api/ReportViewer").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).DataSources(ds =>{ ds.Name("AdventureWorks_DataSet").Value(DataSource.Tolist());}).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("name")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Sets the data source value that will be used while loading the report.
        /// </summary>
        /// <example>
        /// This example will show how to set the datasource value to the report.
        /// <code>
        /// <![CDATA[
        /// 
        /// //Sets DataSource from Collection //To make WebForm works React and Vue Script Tag Should be used.
        /// @{
        ///     var datasource = new List<object>();
        ///     datasource.Add(new { Order_ID = 10248, Employee_ID = 5, CustomerName = "Vins et alcools Chevalier", Ship_Country = "France", Order_Amount = 440 });
        ///     datasource.Add(new { Order_ID = 10249, Employee_ID = 6, CustomerName = "Toms Spezialitäten", Ship_Country = "Germany", Order_Amount = 1863.4 });
        ///     datasource.Add(new { Order_ID = 10250, Employee_ID = 4, CustomerName = "Hanari Carnes", Ship_Country = "Brazil", Order_Amount = 1552.6 });
        ///     datasource.Add(new { Order_ID = 10251, Employee_ID = 3, CustomerName = "Victuailles en stock", Ship_Country = "France", Order_Amount = 654.06 });
        ///     datasource.Add(new { Order_ID = 10252, Employee_ID = 4, CustomerName = "Suprêmes délices", Ship_Country = "Belgium", Order_Amount = 3597.9 });
        ///
        /// }
        /// @Html.EJS().Report("container").Height("1000px").ReportPath("Sales-order-Detail.rdl").ServiceUrl("/api/ReportViewer")
        ///            .DataSources(rds => rds.Name("AdventureWorks_DataSet").Value(datasource))
        ///            .Render()
        /// 
        /// 
        /// //Sets DataSource from JSON
        /// @Html.EJS().Report("container").Height("1000px").Width("100%").ServiceUrl("/api/ReportViewer").ReportPath("AdventureWorks Sales Order Detail.rdlc").ProcessingMode(BoldReports.Web.ReportViewer.ProcessingMode.Remote).DataSources(ds =>{ ds.Name("AdventureWorks_DataSet").Value(DataSource.Tolist());}).Render()
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("value")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [JsonConverter(typeof(DataManagerConverter))]
        [Bindable(true)]
        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        #endregion
    }
}
