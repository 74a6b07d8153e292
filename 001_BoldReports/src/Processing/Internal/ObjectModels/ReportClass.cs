/*
 * Gives report expressions one entry point to a report's model. Globals is read straight from the
 * model, while User, Parameters, ReportItems and Variables are created once in the constructor,
 * the last three bound to the model's ExpressionEngine. Dispose releases those children and drops
 * every reference.
 */
namespace BoldReports.Processing.Internal.ObjectModels
{
    using BoldReports.Processing.ObjectModels;
    using Newtonsoft.Json;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Data;
    using Parameters = BoldReports.Processing.ObjectModels.Parameters;
    using ReportItems = BoldReports.Processing.ObjectModels.ReportItems;
    using Variables = BoldReports.Processing.ObjectModels.Variables;

    public class ReportClass : IReportDispose
    {
        #region Variables

        /// <summary>
        /// Null when the constructor was given null or after Dispose; Globals then returns null.
        /// </summary>
        [JsonProperty]
        internal ReportModel ReportModel;
        #endregion

        #region Constructor

        [JsonConstructor]
        internal ReportClass(ReportModel reportModel)
        {
            // A null model leaves User, Parameters, ReportItems and Variables null as well.
            if (reportModel != null)
            {
                this.ReportModel = reportModel;
                Parameters = new Parameters(ReportModel.ExpressionEngine);
                ReportItems = new ReportItems(ReportModel.ExpressionEngine);
                Variables = new Variables(ReportModel.ExpressionEngine);
                this.User = new User(reportModel);
            }
        }

        #endregion

        #region Public Properties

        public Globals Globals
        {
            get
            {
                if (ReportModel != null && ReportModel.Globals != null)
                    return ReportModel.Globals;
                else
                    return null;
            }
        }

        public User User { get; internal set; }

        public ReportItems ReportItems { get; internal set; }

        public Parameters Parameters { get; internal set; }

        public Variables Variables { get; set; }

        #endregion

        #region Dispose

        #region Public Dispose Method
        /// <summary>
        /// Disposes Parameters, Variables and ReportItems before clearing them; each is
        /// null-checked, so a second call does nothing further.
        /// </summary>
        public void Dispose()
        {
            this.ReportModel = null;
            this.User = null;
            if (this.Parameters != null)
                this.Parameters.Dispose();
            this.Parameters = null;
            if (this.Variables != null)
                this.Variables.Dispose();
            this.Variables = null;
            if (this.ReportItems != null)
                this.ReportItems.Dispose();
            this.ReportItems = null; 
        }

        #endregion

        #endregion
    }
}
