/*
 * Exposes the current user's profile to report expressions. Nothing is copied at construction;
 * each property reads ReportModel.UserProfile when accessed and returns null when there is no
 * profile or the field is null. A string indexer maps a few lowercase names onto those properties,
 * and Dispose drops the model reference.
 */
namespace BoldReports.Processing.ObjectModels
{
    #region "Namespaces"

    using System;
    using BoldReports.RDL.Data;
    using Newtonsoft.Json;
    
    #endregion

    public class User
    {
        #region "Variables"

        /// <summary>
        /// Must be non-null whenever a property is read, because every getter dereferences it;
        /// reading after Dispose, or after construction with null, throws NullReferenceException.
        /// </summary>
        private ReportModel reportModel;

        #endregion

        #region "Constructor"

        [JsonConstructor]
        internal User(ReportModel reportModel)
        {
            this.reportModel = reportModel;
        }

        #endregion

        #region Public Indexer Method

        /// <summary>
        /// Lowercases the key before matching, so "UserId" and "USERID" both reach UserID. "email"
        /// maps to EMail, UserEmail has no key of its own, and null or unknown keys return null.
        /// </summary>
        public object this[string key]
        {
            get
            {
                if (key == null)
                    return null;

                switch (key.ToLower())
                {
                    case "userid":
                    return UserID;
                 case "displayname":
                    return DisplayName;
                 case "email":
                    return EMail;
                 case "language":
                    return Language;
                    default:
                        {
                            return null;
                        }
                }
            }
        }
        #endregion

        #region Publid Properties

        public string UserID {
            get {
                if (reportModel.UserProfile != null && reportModel.UserProfile.UserID != null)
                    return reportModel.UserProfile.UserID;
                else
                    return null;
            }
        }

        public string DisplayName {
            get {
                if (reportModel.UserProfile != null && reportModel.UserProfile.DisplayName != null)
                    return reportModel.UserProfile.DisplayName;
                else
                    return null;
            }
        }

        public string EMail {
            get {
                if (reportModel.UserProfile != null && reportModel.UserProfile.Email != null)
                    return reportModel.UserProfile.Email;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the same profile Email value as EMail.
        /// </summary>
        public string UserEmail {
            get {
                if (reportModel.UserProfile != null && reportModel.UserProfile.Email != null)
                    return reportModel.UserProfile.Email;
                else
                    return null;
            }
        }

        public string Language {
            get {
                if (reportModel.UserProfile != null && reportModel.UserProfile.Language != null)
                    return reportModel.UserProfile.Language;
                else
                    return null;
            }
        }

        #endregion
        
        public void Dispose() {
            this.reportModel = null;
        }
    }
}
