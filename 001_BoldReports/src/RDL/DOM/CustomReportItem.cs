/*
 * Reads and writes a CustomReportItem element: a report item carrying a type string, an optional
 * AltReportItem and optional CustomData. Elements it does not recognize go to UpdateBaseProperty,
 * inherited from ReportItem. When writing, WriteBaseElement writes those shared properties first.
 * An AltReportItem can itself hold another CustomReportItem, so reading and writing can recurse
 * through nested items.
 */
namespace BoldReports.RDL.DOM
{
    using System.Diagnostics.CodeAnalysis;


    /// <summary>
    /// Defines a custom report item, such as a maps, that can contain data-bound points.
    /// </summary>
    public class CustomReportItem : ReportItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomReportItem"/> class.
        /// </summary>
        public CustomReportItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomReportItem"/> class.
        /// </summary>
        /// The serializer.
        public CustomReportItem(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("CustomReportItem"))
            {
                // The current node is tested before the Read at the end of the loop, so the first
                // pass sees the CustomReportItem start tag.
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Type"))
                    {
                        Type = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("AltReportItem"))
                    {
                        AltReportItem = new AltReportItem(serializer);
                    }
                    else if (serializer.IsElement("CustomData"))
                    {
                        CustomData = new CustomData(serializer);
                    }
                    else
                    {
                        // Any element not matched above goes to the base class, so the shared
                        // report item properties are read by ReportItem rather than by this class.
                        UpdateBaseProperty(serializer);
                    }
                }

                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("CustomReportItem");

            // Base properties are written before Type, AltReportItem and CustomData, which fixes
            // the order of children in the output.
            WriteBaseElement(serializer);

            if (!string.IsNullOrEmpty(Type))
            {
                serializer.WriteElementString("Type", Type);
            }

            // AltReportItem writes its own wrapper element, and it may write a nested
            // CustomReportItem through this same method.
            if (AltReportItem != null)
            {
                AltReportItem.WriteElement(serializer);
            }

            if (CustomData != null)
            {
                CustomData.WriteElement(serializer);
            }

            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the type of the custom report item that identifies the specific application.
        /// </summary>
        /// The Type.
        [SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the alt report item for CustomReportItem.
        /// </summary>
        /// The AltReportItem.
        public AltReportItem AltReportItem { get; set; }

        /// <summary>
        /// Gets or sets the CustomData for CustomReportItem.
        /// </summary>
        /// The CustomData.
        public CustomData CustomData { get; set; }

        /// <summary>
        /// Whether the CustomData should be serialized or not.
        /// </summary>
        /// <returns>Boolean value.</returns>
        public bool ShouldSerializeCustomData()
        {
            // Returns false only when CustomData is null. An empty CustomData still counts as
            // present.
            return CustomData != null;
        }

        /// <summary>
        /// Reset the custom data.
        /// </summary>
        public void ResetCustomData()
        {
            // Reset sets a new, empty CustomData rather than null, so ShouldSerializeCustomData
            // returns true afterwards.
            CustomData = new CustomData();
        }
    }
}
