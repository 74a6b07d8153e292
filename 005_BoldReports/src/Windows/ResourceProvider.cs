/*
 * Builds a localized, formatted error description from a static table of error entries.
 * GetErrorInformation looks up an entry by key, rewrites the "RE" part of its code, and asks the
 * static Provider for translated text and detail when one is set. It falls back to the stored
 * strings otherwise, then fills in placeholders. Subclasses supply the lookup methods.
 */
using System;
using System.Collections.Generic;
using Bold.Report.Models;
namespace BoldReports.Windows
{
    public abstract partial class ResourceProvider
    {
        /// <summary>
        /// Replaces every "RE" substring of a stored code, so it must be set before
        /// GetErrorInformation runs.
        /// </summary>
        internal static string ErrorCodeKey;
        private static ResourceProvider provider;

        /// <summary>
        /// Gets or sets the resource provider
        /// </summary>
        public static ResourceProvider Provider
        {
            get { return provider; }
            set { provider = value; }
        }

        /// <summary>
        /// Must already hold the key in args[0]; a missing key throws KeyNotFoundException.
        /// </summary>
        internal static Dictionary<string, ErrorInformation> ProcessingErrors;
        /// <summary>
        /// Gets error description from resource provider.
        /// </summary>
        /// <param name="key">error code</param>
        public abstract string GetText(string key);

        /// <summary>
        /// Gets URL of the error link.
        /// </summary>
        /// <param name="key">error code</param>
        /// <returns>error url</returns>
        public abstract string GetLink(string key);

        /// <summary>
        /// Gets detail description from resource provider.
        /// </summary>
        /// <param name="errorCode">error code</param>
        /// <returns>detail description</returns>
        public abstract string GetDetail(string errorCode);


        internal static ErrorInformation GetErrorInformation(string[] args)
		{
			// Values are copied into a new object, so formatting below leaves the dictionary entry
			// untouched.
			ErrorInformation errorInformation = new ErrorInformation();
			errorInformation.Code = ProcessingErrors[args[0]].Code;
			errorInformation.Message = ProcessingErrors[args[0]].Message;
			errorInformation.Detail = ProcessingErrors[args[0]].Detail;

			// Example: code "RE100" with ErrorCodeKey "RP" becomes "RP100".
			errorInformation.Code = errorInformation.Code.Replace("RE", ErrorCodeKey);
            if (Provider != null)
            {
                // The rewritten code is the lookup key; a null or empty result falls back to the
                // stored text.
                string message = Provider.GetText(errorInformation.Code);
                string detail = Provider.GetDetail(errorInformation.Code);
				if (string.IsNullOrEmpty(message))
					message = errorInformation.Message;
				if(string.IsNullOrEmpty(detail))
					detail = errorInformation.Detail;
				// args needs at least six elements: args[1]..args[5] fill {0}..{4}, otherwise
				// IndexOutOfRangeException is thrown.
				errorInformation.Message = string.Format(message, args[1], args[2], args[3], args[4], args[5]);
				errorInformation.Detail = string.Format(detail, args[1], args[2], args[3], args[4], args[5]);
            }
            else if (errorInformation != null)
			{
				errorInformation.Message = string.Format(errorInformation.Message, args[1], args[2], args[3], args[4], args[5]);
				errorInformation.Detail = string.Format(errorInformation.Detail, args[1], args[2], args[3], args[4], args[5]);
			}
			return errorInformation;
		}
    }
}
