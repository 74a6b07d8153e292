/*
 * Holds the settings shared by map colouring rules and reads and writes them as child elements,
 * and adds the field-to-expression pairs that bind map fields. UpdateBaseProperty looks only at
 * the element under the reader's cursor and sets at most one property, so it suits a reader loop
 * that has already checked its own names. WriteBaseElement writes only child elements with no
 * wrapper, so the caller must already have opened the enclosing element and must close it. The
 * pair classes read their own elements until the matching end tag and write them back, skipping
 * empty values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace BoldReports.RDL.DOM
{
    #region AbstractClass
    public abstract class MapAppearanceRule
    {
        /// <summary>
        /// Sets or gets data value for the MapAppearanceRule.
        ///</summary>
        public string DataValue { get; set; }
        /// <summary>
        /// Sets or gets distribution type for the MapAppearanceRule.
        ///</summary>
        public string DistributionType { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1823: Avoid unused private fields")]
        int _bucketCount = 5;

        /// <summary>
        /// Sets or gets bucket count for the MapAppearanceRule.
        ///</summary>
        [DefaultValue("5")]
        public string BucketCount { get; set; }
        /// <summary>
        /// Sets or gets start value for the MapAppearanceRule.
        ///</summary>
        public string StartValue { get; set; }
        /// <summary>
        /// Sets or gets end value for the MapAppearanceRule.
        ///</summary>
        public string EndValue { get; set; }
        /// <summary>
        /// Sets or gets map Buckets for the MapAppearanceRule.
        ///</summary>
        public MapBuckets MapBuckets { get; set; } 
        /// <summary>
        /// Sets or gets legend name for the MapAppearanceRule.
        ///</summary>
        public string LegendName { get; set; }
        /// <summary>
        /// Sets or gets legend text for the MapAppearanceRule.
        ///</summary>
        public string LegendText { get; set; }
        /// <summary>
        /// Sets or gets data element name for the MapAppearanceRule.
        ///</summary>
        public string DataElementName { get; set; }
        /// <summary>
        /// Sets or gets data element output for the MapAppearanceRule.
        ///</summary>
        public DataElementOutputs DataElementOutput { get; set; }
        /// <summary>
        /// Sets at most one property per call. An element name it does not know leaves the object
        /// unchanged, so a caller can run its own checks first and fall through to this. MapBuckets
        /// is a nested element and is built by its own constructor from the serializer; the others
        /// are single value elements. DataElementOutput text is turned into the enum through
        /// ReportEnumConverter.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("DataValue"))
                this.DataValue = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DistributionType"))
                this.DistributionType = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("BucketCount"))
                this.BucketCount = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("StartValue"))
                this.StartValue = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("EndValue"))
                this.EndValue = serializer.ReadValueElementValue();
            else if (serializer.IsElement("MapBuckets"))
                this.MapBuckets = new MapBuckets(serializer);
            else if (serializer.IsValueElement("LegendName"))
                this.LegendName = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("LegendText"))
                this.LegendText = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DataElementName"))
                this.DataElementName = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DataElementOutput"))
                this.DataElementOutput = ReportEnumConverter.GetDataElementOutput(serializer.ReadValueElementValue());
        }

        /// <summary>
        /// Writes the shared children in a fixed order. Empty strings and default values are
        /// skipped so that defaults stay out of the document.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            if (!string.IsNullOrEmpty(this.DataValue))
                serializer.WriteElementString("DataValue", this.DataValue);

            if (!string.IsNullOrEmpty(this.DistributionType))
                serializer.WriteElementString("DistributionType", this.DistributionType);

            if (!string.IsNullOrEmpty(this.BucketCount))
            {
                // The default of five is left out: both " 5" and "5" are skipped, while "10" is
                // written.
                if (this.BucketCount.Trim() != "5")
                    serializer.WriteElementString("BucketCount", Base.Utils.ReportUtil.GetString(this.BucketCount));
            }
            if (!string.IsNullOrEmpty(this.StartValue))
                serializer.WriteElementString("StartValue", this.StartValue);
            if (!string.IsNullOrEmpty(this.EndValue))
                serializer.WriteElementString("EndValue", this.EndValue);

            // A bucket list that is null or has no items writes nothing, the same test
            // ShouldSerializeMapBuckets uses.
            if (this.MapBuckets != null && this.MapBuckets.Count > 0)
                this.MapBuckets.WriteElement(serializer);

            if (!string.IsNullOrEmpty(this.LegendName))
                serializer.WriteElementString("LegendName", this.LegendName);

            if (!string.IsNullOrEmpty(this.LegendText))
                serializer.WriteElementString("LegendText", this.LegendText);

            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);

            // Auto is the default output mode and is never written.
            if (this.DataElementOutput != DataElementOutputs.Auto)
                serializer.WriteElementString("DataElementOutput", Base.Utils.ReportUtil.GetString(DataElementOutput));
        }

        

        /// <summary>
        /// Follows the ShouldSerialize naming pattern of System.ComponentModel, and its answer
        /// matches the writer's rule of leaving out Auto.
        /// </summary>
        public bool ShouldSerializeDataElementOutput()
        {
            return DataElementOutput != DataElementOutputs.Auto;
        }
        /// <summary>
        /// Resets the DataElementOutput property to the default value.
        /// </summary>
        public void ResetDataElementOutput()
        {
            DataElementOutput = DataElementOutputs.Auto;
        }

        public bool ShouldSerializeMapBuckets()
        {
            // Mirrors the writer: a null or empty bucket list counts as the default.
            return this.MapBuckets != null && this.MapBuckets.Count > 0;
        }

        public void ResetMapBuckets()
        {
            // Resets to null rather than to an empty list; ShouldSerializeMapBuckets and the
            // writer treat both as the default.
            this.MapBuckets = null;
        }
    }
    #endregion

#region MapBindingFieldPairs
    /// <summary>
    /// A list of field-to-expression pairs that reads itself from a MapBindingFieldPairs element
    /// and writes itself back.
    /// </summary>
    public class MapBindingFieldPairs : List<MapBindingFieldPair>
    {
        public MapBindingFieldPairs() { }
        /// <summary>
        /// Starts on the collection's start element and loops until its end tag. Each
        /// MapBindingFieldPair start is handed to that pair's constructor, which consumes up to the
        /// pair's own end tag, and the Read below then steps past it. Nodes that CanIgnore accepts,
        /// and any other element, are skipped.
        /// </summary>
        public MapBindingFieldPairs(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapBindingFieldPairs"))
            {
                if (!serializer.CanIgnore() && serializer.IsElement("MapBindingFieldPair"))
                {
                    Add(new MapBindingFieldPair(serializer));
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// The wrapper is written even when the list is empty, and null entries are skipped rather
        /// than written as empty pairs.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapBindingFieldPairs");

            foreach (MapBindingFieldPair mapBindingPair in this)
            {
                if (mapBindingPair != null)
                {
                    mapBindingPair.WriteElement(serializer);
                }
            }

            serializer.WriteEndElement();//MapBindingFieldPairs
        }
    }

#endregion

#region MapBindingFieldPair
    public class MapBindingFieldPair
    {
        /// <summary>
        /// Sets or gets FieldName to the MapBindingFieldPair.
        ///</summary>
        public string FieldName { get; set; }
        /// <summary>
        /// Sets or gets BindingExpression to the MapBindingFieldPair.
        ///</summary>
        public string BindingExpression { get; set; }

        public MapBindingFieldPair() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="MapBindingFieldPair"/> class.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public MapBindingFieldPair(ReportSerializer serializer)
        {
            // Reads until the pair's end tag. Unknown children are passed over, and a child that
            // is missing leaves its property null.
            while (!serializer.IsEndElement("MapBindingFieldPair"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("FieldName"))
                        this.FieldName = serializer.ReadValueElementValue();

                    else if (serializer.IsValueElement("BindingExpression"))
                        this.BindingExpression = serializer.ReadValueElementValue();
                }
                // Advances after every node, skipped ones included, so the loop always moves
                // toward the end tag.
                serializer.Read();
            }
        }

        /// <summary>
        /// The pair element is always written, while each child appears only when its text is
        /// non-empty, so a pair with neither value becomes an empty element.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapBindingFieldPair");

            if (!string.IsNullOrEmpty(this.FieldName))
                serializer.WriteElementString("FieldName", this.FieldName);

            if (!string.IsNullOrEmpty(this.BindingExpression))
                serializer.WriteElementString("BindingExpression", this.BindingExpression);

            serializer.WriteEndElement();//MapBindingFieldPair
        }
    }
    #endregion
}
