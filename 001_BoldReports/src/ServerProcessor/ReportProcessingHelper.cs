/*
 * Both classes hold only settable auto-properties with no validation, so every value stays null
 * until a caller assigns it.
 */
using BoldReports.Data;
using BoldReports.Web;
using System;
using System.IO;
using System.Runtime.Caching;
using System.Web;

namespace BoldReports.ServerProcessor
{
	public class SharedDatasetinfo
	{
		public Stream DataSetStream { get; set; }
		public DataSourceDefinition DataSourceDefinition { get; set; }
		/// <summary>
		/// Kept as a plain string; nothing here checks its format.
		/// </summary>
		public string Guid { get; set; }
	}
	public class ReferenceInfo
	{
		public string Name { get; set; }
		public string ReferencePath { get; set; }
	}
}
