namespace BoldReports.Web.ReportViewer.Interaction
{
    using System.Collections.Generic;
    using System.Globalization;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Internal;
    using BoldReports.Web.ReportViewer.Internal;
    using ClientDocumentMapNode = BoldReports.Web.ReportViewer.Internal.DocumentMapNode;
    using ReportDocumentMapNode = BoldReports.RDL.Data.DocumentMapNode;

    /// <summary>
    /// What the user does with a rendered report: interactive sort, drill-down toggles, bookmarks and the document map.
    /// </summary>
    internal static class ReportInteraction
    {
        /// <summary>
        /// Sets the interactive sort of a text box: "Up" sorts ascending, "Down" descending, and anything else turns the
        /// current sort over (ascending first). The report has to be evaluated again for the sort to apply.
        /// </summary>
        /// <param name="model">The report.</param>
        /// <param name="sorting">The text box and the direction the client asks for.</param>
        /// <returns>False when the text box has no interactive sort.</returns>
        internal static bool Sort(ReportModel model, SortingModel sorting)
        {
            UserSortInfo sortInfo = sorting != null ? model.GetSortInfo(sorting.ItemName) : null;
            if (sortInfo == null || sortInfo.UserSort == null)
            {
                return false;
            }

            if (sorting.Sorting == "Up")
            {
                sortInfo.SortDirection = SortDirection.Ascending;
            }
            else if (sorting.Sorting == "Down")
            {
                sortInfo.SortDirection = SortDirection.Descending;
            }
            else
            {
                sortInfo.SortDirection = sortInfo.SortDirection == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
            }
            return true;
        }

        /// <summary>
        /// Shows or hides what a toggle item controls: the tablix group instances, report items and tablix cells of the
        /// toggle, whose state turns over. The report has to be laid out again.
        /// </summary>
        /// <param name="model">The report.</param>
        /// <param name="drillDown">The toggle: its key in the page model (ToggleInfo of the text box) or the name of the toggle item.</param>
        /// <returns>False when the report has no such toggle.</returns>
        internal static bool Toggle(ReportModel model, DrillDownClientModel drillDown)
        {
            ReportToggleInfo toggleInfo = drillDown != null ? GetToggleInfo(model, drillDown.ToggleName) : null;
            if (toggleInfo == null)
            {
                return false;
            }

            toggleInfo.State = !toggleInfo.State;
            foreach (TablixGroupInfo group in toggleInfo.Groups)
            {
                group.Hidden = !group.Hidden;
            }
            foreach (IReportItemModeler item in toggleInfo.ReportItems)
            {
                item.Hidden = !item.Hidden;
            }
            foreach (ToggleCell cell in toggleInfo.TablixCells)
            {
                if (cell.TablixModel != null && cell.RowIndex < cell.TablixModel.Data.Count && cell.ColumnIndex < cell.TablixModel.Data[cell.RowIndex].CellInfo.Count)
                {
                    TablixCellInfo cellInfo = cell.TablixModel.Data[cell.RowIndex].CellInfo[cell.ColumnIndex];
                    if (cellInfo != null && cellInfo.ItemModel != null)
                    {
                        cellInfo.ItemModel.Hidden = !cellInfo.ItemModel.Hidden;
                    }
                }
            }
            model.IsDrillDown = true;
            return true;
        }

        private static ReportToggleInfo GetToggleInfo(ReportModel model, string toggleName)
        {
            ReportToggleInfo toggleInfo;
            int index;
            if (string.IsNullOrEmpty(toggleName))
            {
                return null;
            }
            if (model.ToggleItemsModel.TryGetValue(toggleName, out toggleInfo))
            {
                return toggleInfo;
            }
            if (int.TryParse(toggleName, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < model.ToggleItemsCollection.Count)
            {
                return model.ToggleItemsCollection[index];
            }
            return null;
        }

        /// <summary>
        /// Gets the page and position of a bookmark.
        /// </summary>
        /// <param name="model">The laid out report.</param>
        /// <param name="bookmark">The bookmark.</param>
        /// <returns>The location, or null when the report has no such bookmark on a page.</returns>
        internal static NavigateInfo GetBookmark(ReportModel model, string bookmark)
        {
            BookmarkInfo info = model.GetBookMarkLink(bookmark);
            if (info == null || info.PageNo <= 0)
            {
                return null;
            }
            return new NavigateInfo() { PageNo = info.PageNo, LeftPos = info.LeftPosition, TopPos = info.TopPosition };
        }

        /// <summary>
        /// Gets the document map as a list of nodes; a node's id is the path of its indices ("0", "0_2", ...).
        /// </summary>
        /// <param name="model">The laid out report.</param>
        /// <returns>The nodes, parents before their children.</returns>
        internal static List<ClientDocumentMapNode> GetDocumentMap(ReportModel model)
        {
            List<ClientDocumentMapNode> nodes = new List<ClientDocumentMapNode>();
            AddNodes(model.DocumentMapNode, null, nodes);
            return nodes;
        }

        private static void AddNodes(ReportDocumentMapNode node, string parentId, List<ClientDocumentMapNode> nodes)
        {
            if (node == null || node.NodeInfo == null)
            {
                return;
            }
            for (int index = 0; index < node.NodeInfo.Count; index++)
            {
                DocumentMapInfo info = node.NodeInfo[index];
                string nodeId = parentId == null ? index.ToString(CultureInfo.InvariantCulture) : parentId + "_" + index.ToString(CultureInfo.InvariantCulture);
                bool hasChildren = info.Node != null && info.Node.NodeInfo != null && info.Node.NodeInfo.Count > 0;
                nodes.Add(new ClientDocumentMapNode() { NodeId = nodeId, ParentNodeId = parentId, NodeLabel = info.Lable, PageNo = info.PageNo, IsTablixChild = info.IsTablixChild, HasChildren = hasChildren });
                AddNodes(info.Node, nodeId, nodes);
            }
        }

        /// <summary>
        /// Gets the page and position of a document map node.
        /// </summary>
        /// <param name="model">The laid out report.</param>
        /// <param name="nodeId">The id of the node, as <see cref="GetDocumentMap"/> gives it.</param>
        /// <returns>The location, or null when the report has no such node on a page.</returns>
        internal static NavigateInfo GetDocumentMapNode(ReportModel model, string nodeId)
        {
            ReportDocumentMapNode node = model.DocumentMapNode;
            DocumentMapInfo info = null;
            foreach (string part in (nodeId ?? string.Empty).Split('_'))
            {
                int index;
                if (node == null || node.NodeInfo == null || !int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) || index < 0 || index >= node.NodeInfo.Count)
                {
                    return null;
                }
                info = node.NodeInfo[index];
                node = info.Node;
            }
            if (info == null || info.PageNo <= 0)
            {
                return null;
            }
            return new NavigateInfo() { PageNo = info.PageNo, LeftPos = info.ReportItem != null ? info.ReportItem.Left : 0, TopPos = info.ReportItem != null ? info.ReportItem.Top : 0 };
        }
    }
}
