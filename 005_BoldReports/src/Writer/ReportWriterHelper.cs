/*
 * Defines the event argument types used to report export progress. Each carries the name of the
 * output format being written, and the page variant adds page counts and a stage label.
 */
using BoldReports.Processing;
using BoldReports.RDL;
using BoldReports.RDL.Data;
using BoldReports.RDL.ExpressionProcessor;
using BoldReports.RDL.Internal;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Presentation;
using BoldReports.Windows;
using System;
using durable = BoldReports.Processing;
using rdl = BoldReports.RDL.DOM;
using windows = BoldReports.Windows;

namespace BoldReports.Writer
{
    internal class WriterProgressChangedEventArgs : EventArgs
    {
        public string Format { get; set; }
    }

    internal class WriterPageProgressEventArgs : EventArgs
    {
        public string Format { get; set; }
        /// <summary>
        /// Alongside the format, page progress carries the total page count, the current page and a
        /// preparation-stage text.
        /// </summary>
        public int TotalPageCount { get; set; }
        public int CurrentPage { get; set; }
        public string PreparationStage { get; set; }
    }

    internal class WriterProgressCompletedEventArgs : EventArgs
    {
        public string Format { get; set; }
    }

    internal class WriterProgressStartedEventArgs : EventArgs
    {
        public string Format { get; set; }
    }
}
