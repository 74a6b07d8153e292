/*
 * Round-trips an rd:EmbeddedData element in the designer namespace, which has four text children:
 * Name, Data, FileName and FileType. Parsing fills the matching string properties from whichever
 * children appear, in any order. WriteElement writes back only the non-empty ones, so a property
 * that is null or empty leaves no element in the output.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements EmbeddedData element of RDL.
    /// </summary>
    public class EmbeddedData
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the EmbeddedData element of RDL.
        /// </summary>
        public EmbeddedData()
        {
        }
        /// <summary>
        /// Initializes a new instance of the EmbeddedData element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public EmbeddedData(ReportSerializer serializer)
        {
            // Unlike the list readers, this loop tests the current node before calling Read, so
            // the node the serializer is on when the constructor starts is inspected too. The loop
            // stops at the rd:EmbeddedData end tag.
            while (!serializer.IsEndElement("rd:EmbeddedData"))
            {

                // Nodes that CanIgnore accepts are skipped. A child with an unknown name matches
                // no branch and is passed over by the Read at the bottom of the loop.
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("rd:Name"))
                    {
                        this.Name = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("rd:Data"))
                    {
                        this.Data = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("rd:FileName"))
                    {
                        this.FileName = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("rd:FileType"))
                    {
                        this.FileType = serializer.ReadValueElementValue();
                    }
                }

                serializer.Read();
            }
        }
        #endregion //Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the FileType.
        /// </summary>
        public string FileType { get; set; }
        /// <summary>
        /// Gets or sets the FileName.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Gets or sets the Data.
        /// </summary>
        public string Data { get; set; }

        #endregion



        /// <summary>
        /// Writes the EmbeddedData element to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // Children are written in the order Name, Data, FileType, FileName, which is not the
            // order the reader checks them in. The reader accepts any order, so reading the output
            // back yields the same values.
            serializer.WriteStartElement("rd", "EmbeddedData", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            if (!string.IsNullOrEmpty(this.Name))
                serializer.WriteElementString("rd", "Name", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Name);
            if (!string.IsNullOrEmpty(this.Data))
                serializer.WriteElementString("rd", "Data", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Data);
            if (!string.IsNullOrEmpty(this.FileType))
                serializer.WriteElementString("rd", "FileType", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.FileType);
            if (!string.IsNullOrEmpty(this.FileName))
                serializer.WriteElementString("rd", "FileName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.FileName);
            serializer.WriteEndElement();
        }
    }
}
