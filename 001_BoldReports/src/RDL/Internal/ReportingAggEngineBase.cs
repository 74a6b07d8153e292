/*
 * Shared state and field access for the report engines. An engine holds a data source and a cached
 * enumerable view of it. DataSourceList falls back to DataSource when nothing is cached, and a
 * change of DataSource drops the cache. IntializeEngine works out item properties once, from an
 * ITypedList or from the first item's type. The GetValue overloads read a named field from a row,
 * whether it is a ReportData wrapper, DataRow, DataRowView, string dictionary, ExpandoObject, or
 * plain object read through those properties.
 */
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using DataRow = System.Data.DataRow;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// ReportingAggEngine
    /// </summary>
    [JsonObject]
    internal class ReportingAggEngineBase
    {
        #region Static Members

        #region public Static Member

        /// <summary>
        /// Data source from which the report create aggregate functions.
        /// </summary>
        [JsonProperty]
        internal IEnumerable dataSourceList;

        /// <summary>
        /// Data Source to create the aggregation
        /// </summary>
        [JsonProperty]
        internal object dataSource;

        /// <summary>
        /// Data source properties
        /// </summary>
        [JsonProperty]
        [JsonIgnore]
        internal PropertyDescriptorCollection itemProperties;
        #endregion

        #endregion

        #region Public Properties

        /// <summary>
        /// Report model
        /// </summary>
        [JsonProperty]
        public ReportModel Model { get; set; }

        /// <summary>
        /// Report item type
        /// </summary>
        [JsonProperty]
        public Type ItemType { get; set; }

        /// <summary>
        /// Data source is empty or not
        /// </summary>
        [JsonProperty]
        public bool IsEmptyDataSource { get; set; }

        /// <summary>
        /// Record count of group
        /// </summary>
        [JsonProperty]
        public long RecordCount { get; set; }

        /// <summary>
        /// Data source to create aggregation
        /// </summary>
        [JsonProperty]
        public object DataSource
        {
            get
            {
                return this.dataSource;
            }
            set
            {
                // The comparison is by reference: assigning the same object keeps the cached list,
                // and any other object clears it.
                if (this.dataSource != value)
                {
                    this.dataSource = value;
                    this.dataSourceList = null;
                }
            }
        }

        /// <summary>
        /// Data source collection
        /// </summary>
        [JsonProperty]
        public IEnumerable DataSourceList
        {
            get
            {
                // Only an enumerable DataSource is cached; otherwise the list stays null unless it
                // is set through the setter.
                if (this.dataSourceList == null && this.DataSource is IEnumerable)
                {
                    this.dataSourceList = this.DataSource as IEnumerable;
                }
                return this.dataSourceList;
            }
            set
            {
                this.dataSourceList = value;
            }
        }

        /// <summary>
        /// Data source item properties
        /// </summary>
        [JsonProperty]
        [JsonIgnore]
        public PropertyDescriptorCollection ItemProperties
        {
            get
            {
                return this.itemProperties;
            }
            set
            {
                this.itemProperties = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initialize the engine.
        /// </summary>
        public void IntializeEngine()
        {
            // Reset to true here; it turns false below only when the item type is inferred from a
            // first item.
            IsEmptyDataSource = true;

            // Properties are resolved only while ItemProperties is null. The DataSourceList call
            // also fills the cached field that the next check reads.
            if (this.itemProperties == null && (this.DataSourceList != null || this.ItemType != null))
            {
                if (this.dataSourceList is ITypedList)
                {
                    // An ITypedList describes its own columns, so no item is inspected.
                    this.itemProperties = ((ITypedList)this.dataSourceList).GetItemProperties(null);
                }

                else
                {
                    if (this.ItemType == null)
                    {
                        // Only the first item is examined. A ReportData item gives the type of its
                        // wrapped object, or ReportData itself when it wraps none. An empty list
                        // leaves ItemType null, and no properties are set.
                        foreach (var item in this.DataSourceList)
                        {
                            if (item is ReportData)
                            {
                                ReportData dataObj = item as ReportData;
                                this.ItemType = (dataObj.ObjectData != null ? dataObj.ObjectData.GetType() : item.GetType());
                            }
                            else
                            {
                                this.ItemType = item.GetType();

                            }
                            IsEmptyDataSource = false;
                            break;
                        }
                    }
                    if (this.ItemType != null)
                    {
                        this.itemProperties = TypeDescriptor.GetProperties(this.ItemType);
                    }
                }
            }
        }

        /// <summary>
        /// Get field values in data source
        /// </summary>
        /// <param name="field">field name</param>
        /// <param name="o">data</param>
        /// <param name="hasField">has field or not</param>
        /// <returns>field values</returns>
        public virtual object GetValue(string field, object o, out bool hasField)
        {
            hasField = false;
            // The name is resolved to its DOM field definition so that the Field overload can
            // apply its DataField mapping.
            Field dataField = this.Model.ExpressionEngine.GetDOMDataField(field);
            return this.GetValue(dataField, o, out hasField);
        }

        /// <summary>
        /// Get field values in data source
        /// </summary>
        /// <param name="field">field name</param>
        /// <param name="o">data</param>
        /// <returns>field values</returns>
        public virtual object GetValue(string field, object o)
        {
            object dataObj = o;

            // Only ReportData rows are handled here; any other row, or a null field name, gives
            // null.
            if (dataObj is ReportData)
            {
                ReportData data = (ReportData)dataObj;
                dataObj = data.ObjectData;

                if (field == null)
                    return null;

                // This overload checks Data before HashTable, the reverse of the Field overload,
                // and then reads the wrapped object through the field definition.
                if (data != null && data.Data != null && data.Data.ContainsKey(field))
                {
                    return data.Data[field];
                }
                else if (data != null && data.HashTable != null && data.HashTable.ContainsKey(field))
                {
                    return data.HashTable[field];
                }

                else if (data != null && data.ObjectData != null)
                {
                    bool hasField = false;
                    return this.GetValue(field, dataObj, out hasField);
                }

            }

            return null;
        }

        /// <summary>
        /// Get field values in data source
        /// </summary>
        /// <param name="field">field</param>
        /// <param name="o">data</param>
        /// <returns>field values</returns>
        public virtual object GetValue(Field field, object o)
        {
            bool hasField;
            return this.GetValue(field, o, out hasField);
        }

        /// <summary>
        /// Get field values in data source
        /// </summary>
        /// <param name="field">field</param>
        /// <param name="o">data</param>
        /// <param name="hasField">has field or not</param>
        /// <returns>field values</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2200:Rethrow to preserve stack details")]
        public virtual object GetValue(Field field, object o, out bool hasField)
        {
            bool isThrow = false;
            hasField = true;
            try
            {
                object dataObj = o;

                // DataField names the source column; when it is empty, the field's own Name is
                // used.
                string fieldName = field.DataField;
                if (string.IsNullOrEmpty(fieldName))
                {
                    fieldName = field.Name;
                }

                if (dataObj is ReportData)
                {
                    ReportData data = (ReportData)dataObj;
                    // The row is unwrapped first, so a name found in neither table is read from
                    // the wrapped object by the checks below.
                    dataObj = data.ObjectData;

                    if (data != null && data.HashTable != null && data.HashTable.ContainsKey(fieldName))
                    {
                        return data.HashTable[fieldName];
                    }

                    else if (data != null && data.Data != null && data.Data.ContainsKey(fieldName))
                    {
                        return data.Data[fieldName];
                    }

                }

                if (dataObj is DataRow)
                {
                    // A missing column or key throws and ends in the catch, giving null with
                    // hasField false.
                    return (dataObj as DataRow)[fieldName];
                }
                else if (dataObj is DataRowView)
                {
                    return (dataObj as DataRowView)[fieldName];
                }
                else if (dataObj is Dictionary<string, object>)
                {
                    return (dataObj as Dictionary<string, object>)[fieldName];
                }
                else if (dataObj is System.Dynamic.ExpandoObject)
                {
                    return (dataObj as IDictionary<string, object>)[fieldName];
                }
                // A ReportData with no wrapped object, or a null row, returns null with hasField
                // still true.
                if (dataObj == null)
                {
                    return null;
                }
                // Plain objects are read through the descriptors from IntializeEngine; a name with
                // no matching property, or no descriptors at all, also ends in the catch.
                return this.ItemProperties[fieldName].GetValue(dataObj);
            }
            catch (Exception ex)
            {
                // Every failure is logged and swallowed, and the caller gets null with hasField
                // false.
                ReportUtil.LogUnknownException(Model?.CommonProperties, "RE0584", "report using the given field", ex, "GetValue",
                        "ReportingAggEngineBase");
                if (isThrow)
                {
                    throw ex;
                }
            }
            hasField = false;
            return null;
        }

        /// <summary>
        /// Dispose engine
        /// </summary>
        public virtual void DisposeEngine()
        {
            // Clears the data, the cached list and the type information, so IntializeEngine must
            // run again before property reads work.
            this.DataSource = null;
            this.ItemProperties = null;
            this.ItemType = null;
            this.DataSourceList = null;
        }

        /// <summary>
        /// Dispose intialize propertyes
        /// </summary>
        public virtual void DisposeIntializeProperties()
        {
            // Releases only the data and the cached list, keeping ItemType and ItemProperties for
            // reuse with a new data source.
            dataSource = null;
            dataSourceList = null;
        }

        #endregion
    }
}
