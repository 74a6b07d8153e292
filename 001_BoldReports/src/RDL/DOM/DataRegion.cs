/*
 * Adds data binding and paging settings to ReportItem for items that show the rows of a data set.
 * A derived reader loop calls UpdateDataRegionProperty once for each node: it takes the node if it
 * is one of the six region settings and otherwise passes it to the ReportItem handler.
 * WriteDataRegionElement writes the base item elements first and then only the region settings
 * that have content. The ShouldSerialize and Reset methods apply the same emptiness rules for
 * serializers and designers that follow that naming pattern.
 */
using System;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for report item columns that repeat for each row in a data set.
    /// </summary>
    public class DataRegion : ReportItem
    {
        /// <summary>
        /// Exactly one branch runs per call. The three text settings are matched with
        /// IsValueElement and read in place, while PageBreak, Filters and SortExpressions are
        /// matched with IsElement and parsed by their own constructors.
        /// </summary>
        internal void UpdateDataRegionProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("NoRowsMessage"))
            {
                this.NoRowsMessage = serializer.ReadValueElementValue();
                
            }
            else if (serializer.IsValueElement("DataSetName"))
            {
                this.DataSetName = serializer.ReadValueElementValue();

            }
            else if (serializer.IsValueElement("PageName"))
            {
                this.PageName = serializer.ReadValueElementValue();
            }
            else if (serializer.IsElement("PageBreak"))
            {
                this.PageBreak = new PageBreak(serializer);
            }
            else if (serializer.IsElement("Filters"))
            {
                this.Filters = new Filters(serializer);
            }
            else if (serializer.IsElement("SortExpressions"))
            {
                this.SortExpressions = new SortExpressions(serializer);
            }
            else
            {
                // Any node that is not a region setting goes to ReportItem, so a derived reader
                // needs only this one call per node to cover both levels.
                UpdateBaseProperty(serializer);
            }
            
        }

        internal void WriteDataRegionElement(ReportSerializer serializer)
        {
            // The base item elements come first, so moving this call would change the element
            // order in the written document.
            WriteBaseElement(serializer);

            if (!string.IsNullOrEmpty(NoRowsMessage))
                serializer.WriteElementString("NoRowsMessage", NoRowsMessage);

            if (!string.IsNullOrEmpty(DataSetName))
                serializer.WriteElementString("DataSetName", DataSetName);

            if (!string.IsNullOrEmpty(PageName))
                serializer.WriteElementString("PageName", PageName);

            // A page break whose location is None counts as absent and is not written, which is
            // the same rule ShouldSerializePageBreak uses.
            if (this.PageBreak != null && this.PageBreak.BreakLocation != BreakLocation.None)
                this.PageBreak.WriteElement(serializer);

            // Both null and empty collections are skipped, so an empty Filters or SortExpressions
            // element is never produced.
            if (this.Filters != null && this.Filters.Count > 0)
                this.Filters.WriteElement(serializer);

            if (this.SortExpressions != null && this.SortExpressions.Count > 0)
                this.SortExpressions.WriteElement(serializer);

        }

        /// <summary>
        ///  A string displayed when the Data Region has no rows. If empty, nothing is rendered.
        /// </summary>
        public String NoRowsMessage { set; get; }

        /// <summary>
        /// Name of the associated DataSet definition that has data.
        /// The name must match a value in the Name attribute for a DataSet element.
        /// </summary>
        public String DataSetName { set; get; }


        /// <summary>
        /// Return or set PageBreak value of the report item
        /// </summary>
        public PageBreak PageBreak { set; get; }

        /// <summary>
        /// Return or set filters value of the report item
        /// </summary>
        public Filters Filters { set; get; }

        /// <summary>
        /// Return or set sortExpressions value of the report item
        /// </summary>
        public SortExpressions SortExpressions { set; get; }

        /// <summary>
        /// Returns or sets the page name of report
        /// </summary>
        /// <remarks>
        /// Set this property to determine the page name of report item
        /// </remarks>
        public String PageName { set; get; }

        /// <summary>
        /// Indicates whether filters should be serialized
        /// </summary>
        /// <returns>true - if Filters count is greater than zero</returns>
        public bool ShouldSerializeFilters()
        {
            return (this.Filters != null && this.Filters.Count > 0);
        }

        /// <summary>
        /// Reset the filters values to zero count
        /// </summary>
        public void ResetFilters()
        {
            // Replaces the collection with a new empty one rather than null, so
            // ShouldSerializeFilters then returns false while callers can still add items to it.
            this.Filters = new Filters();
        }

        /// <summary>
        /// Indicates whether sortExression should be serialized
        /// </summary>
        /// <returns>true - if SortExpression count is greater than zero</returns>
        public bool ShouldSerializeSortExpressions()
        {
            return (this.SortExpressions != null && this.SortExpressions.Count > 0);
        }

        /// <summary>
        /// Reset the sortExpression values to zero count
        /// </summary>
        public void ResetSortExpressions()
        {
            this.SortExpressions = new SortExpressions();
        }

        /// <summary>
        /// Indicates whether PageBreak should be serialized
        /// </summary>
        /// <returns>true - if BreakLocation is other than none</returns>
        public bool ShouldSerializePageBreak()
        {
            return (this.PageBreak != null && this.PageBreak.BreakLocation != BreakLocation.None);
        }

        /// <summary>
        /// Reset the pageBreak values to default value
        /// </summary>
        public void ResetPageBreak()
        {
            this.PageBreak = new PageBreak();
        }
    }
}
