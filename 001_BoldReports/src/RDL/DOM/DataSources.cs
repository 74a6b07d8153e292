/*
 * Holds the report's data source definitions as a list. The parsing constructor walks the
 * DataSources element and hands each DataSource child to that class's own parser. WriteElement
 * emits the same wrapper and writes each item in list order.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
	/// <summary>
	///  Implements DataSources element of RDL.
	/// </summary>
	public class DataSources : List<DataSource>
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the DataSources element of RDL.
		/// </summary>
		public DataSources()
		{
		}

		/// <summary>
		/// Initializes a new instance of the DataSources element of RDL.
		/// </summary>
		/// <param name="serializer"></param>
        public DataSources(ReportSerializer serializer)
        {
            // Read runs before each test, so the DataSources start tag the caller is on is passed
            // over. Only DataSource children are kept, and the loop ends on the matching end tag.
            while (!serializer.IsEndElement("DataSources")) 
            {
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("DataSource")) 
                {    
                    Add(new DataSource(serializer));
                }
            }
        }

		#endregion //Constructor

		/// <summary>
		/// Writes the DataSources element to the output.
		/// </summary>
		/// <param name="serializer"></param>
		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("DataSources");
			
			foreach (var dataSource in this)
			{
				dataSource.WriteElement(serializer);
			}

            serializer.WriteEndElement();
		}
	}
}
