/*
 * Carries a finished export to ExportCompleted handlers: the written document as bytes together
 * with the execution details recorded for that run.
 */
using BoldReports.Processing;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using rdl = BoldReports.RDL.DOM;
using durable = BoldReports.Processing;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Data;
using BoldReports.RDL.ExpressionProcessor;
using BoldReports.RDL;
using System;

namespace BoldReports.Writer
{
    public class ExportCompletedEventArgs : EventArgs
    {
        public byte[] ByteArray { get; set; }
        public ExecutionInfo ExecutionInfo { get; set; }
    }
}
