namespace BoldReports.RDL.Data
{
    using System;
    using System.Collections.Generic;
    using BoldReports.RDL.Internal;
    using Newtonsoft.Json;

    /// <summary>
    /// Holds the report item models of a container: its own items followed by the items they contain.
    /// </summary>
    [JsonArray]
    internal class ReportModelContentCollection : List<IReportItemModeler>
    {
        /// <summary>
        /// Raised once the items of the collection are evaluated.
        /// </summary>
        public event ReportItemsEvaluatedHanlder ReportItemsEvaluated;

        /// <summary>
        /// Evaluates the items of the collection that are not contained by another item of the collection;
        /// containers evaluate the items they hold.
        /// </summary>
        public void Evaluate()
        {
            Exception exception = null;
            try
            {
                foreach (IReportItemModeler item in this.GetOuterItems())
                {
                    item.Evaluate();
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }

            if (this.ReportItemsEvaluated != null)
            {
                this.ReportItemsEvaluated(this, new ReportItemsEvaluatedEventArgs() { Exception = exception });
            }
            else if (exception != null)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Updates the size of the items that are not contained by another item of the collection.
        /// </summary>
        public void UpdateSize()
        {
            foreach (IReportItemModeler item in this.GetOuterItems())
            {
                item.UpdateSize();
            }
        }

        private List<IReportItemModeler> GetOuterItems()
        {
            List<IReportItemModeler> items = new List<IReportItemModeler>();
            foreach (IReportItemModeler item in this)
            {
                if (item != null && (item.ContainerModel == null || !this.Contains(item.ContainerModel)))
                {
                    items.Add(item);
                }
            }

            return items;
        }
    }
}
