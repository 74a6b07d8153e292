/*
 * Pulls parameter values and labels out of an arbitrary data source. The assigned DataSource is
 * normalised into an enumerable list, with a DataTable replaced by its DefaultView. Item
 * properties are discovered from an ITypedList or from the runtime type of the first item. List,
 * item type and descriptors are cached lazily and reset whenever a different DataSource object is
 * assigned. GetValue reads a named field either from a ReportData item's Data indexer or through
 * those descriptors, and the public lookups walk the list with it.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;

namespace BoldReports.Web.ReportViewer.Internal
{
    [JsonObject]
    internal class ReportsValuePopulator
    {
        [JsonProperty]
        private IEnumerable dataSourceList;

        [JsonProperty]
        private object dataSource;

        [JsonProperty]
        private PropertyDescriptorCollection itemProperties;

        [JsonProperty]
        public Type ItemType { get; set; }

        [JsonProperty]
        public object DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                // Comparison is by reference: reassigning the same object keeps the caches, while
                // a new object clears them so they are rebuilt from the new source on next access.
                if (dataSource != value)
                {
                    dataSource = value;
                    dataSourceList = null;
                    this.ItemType = null;
                    itemProperties = null;
                }
            }
        }

        [JsonProperty]
        public virtual IEnumerable DataSourceList
        {
            get
            {
                if (dataSourceList == null)
                {
                    // A DataTable is not itself IEnumerable, so it reaches the second branch,
                    // where its DataView becomes the list; any other source leaves the list null.
                    if (this.DataSource is IEnumerable)
                    {
                        dataSourceList = this.DataSource as IEnumerable;
                    }
                    else if (this.DataSource is DataTable)
                    {
                        dataSourceList = (this.DataSource as DataTable).DefaultView as DataView;
                    }
                }
                return dataSourceList;
            }
            set
            {
                dataSourceList = value;
            }
        }

        [JsonProperty]
        public PropertyDescriptorCollection ItemProperties
        {
            get
            {
                if (itemProperties == null)
                {
                    // Reading DataSourceList here fills the dataSourceList field, which the
                    // ITypedList test below reads directly.
                    if (this.DataSourceList != null || this.ItemType != null)
                    {
                        //Check whether datasource is an ITypedList instance or not
                        if (this.dataSourceList is ITypedList)
                        {
                            // A DataView is an ITypedList, so DataTable columns become descriptors
                            // that can be looked up by column name.
                            itemProperties = (this.dataSourceList as ITypedList).GetItemProperties(null);
                        }
                        else
                        {
                            if (this.ItemType == null)
                            {
                                //Get the ItemType by querying the first element in the IList  
                                foreach (object item in this.DataSourceList)
                                {
                                    this.ItemType = item.GetType();
                                    break;
                                }
                            }
                            if (this.ItemType != null)
                            {
                                itemProperties = TypeDescriptor.GetProperties(this.ItemType);
                            }
                        }
                    }
                }
                return itemProperties;
            }
            set
            {
                itemProperties = value;
            }
        }

        /// <summary>
        /// ReportData items are read by field key; any other item needs a descriptor named field in
        /// ItemProperties.
        /// </summary>
        private object GetValue(string field, object o)
        {
            if (o is ReportData)
            {
                return (o as ReportData).Data[field];
            }
            return ItemProperties[field].GetValue(o);
        }

        /// <summary>
        /// Appends the string form of every non-null value to the caller's list, keeping duplicates
        /// and skipping nulls.
        /// </summary>
        public void GetListData(string valueField, List<string> DefaultValues)
        {
            IEnumerable dataSourceList = this.DataSourceList;
            foreach (object dataItem in dataSourceList)
            {
                object valuedata = this.GetValue(valueField, dataItem);
                if (valuedata != null)
                    DefaultValues.Add(valuedata.ToString());
            }
        }

        /// <summary>
        /// Items with a null or empty value, or a null label, are skipped, so the returned labels
        /// and AvailableValues stay parallel. For example, with items (East, 1) and (West, 2),
        /// DefaultValues ["2"] and paramValue "1", this returns [East, West], appends [1, 2] to
        /// AvailableValues, turns DefaultValues into [West] and sets paramlabel to East. The label
        /// falls back to paramValue when nothing matches.
        /// </summary>
        public List<string> GetListData(string fieldName, string valueField, string paramValue,out string paramlabel, List<string> DefaultValues, List<string> AvailableValues)
        {
            paramlabel = paramValue;
            List<string> listvalues = new List<string>();
            IEnumerable dataSourceList = this.DataSourceList;
            foreach (object dataItem in dataSourceList)
            {
                object labeldata = this.GetValue(fieldName, dataItem);
                object valuedata = this.GetValue(valueField, dataItem);
                if (valuedata != null && !string.IsNullOrEmpty(valuedata.ToString()))
                {
                    // IndexOf finds the first occurrence, so only one matching default is swapped
                    // for its label per item.
                    if (labeldata != null && DefaultValues.Contains(valuedata.ToString()))
                        DefaultValues[DefaultValues.IndexOf(valuedata.ToString())] = labeldata.ToString();
                 
                    if (labeldata != null && valuedata.ToString() == paramValue)
                        paramlabel = labeldata.ToString();
                    if (labeldata != null)
                    {
                        listvalues.Add(labeldata.ToString());
                        AvailableValues.Add(valuedata.ToString());
                    }                   
                }
            }
            return listvalues;
        }

        /// <summary>
        /// Returns the value of the first item whose label string equals labelValue with a
        /// case-sensitive comparison, or null when none matches.
        /// </summary>
        public string GetValueData(string labelField, string valueField, string labelValue)
        {
            string valueData = null;
            IEnumerable dataSourceList = this.DataSourceList;
            foreach (object dataItem in dataSourceList)
            {
                object labeldata = this.GetValue(labelField, dataItem);
                if (labeldata != null)
                {
                    if (labeldata.ToString().Equals(labelValue))
                    {
                        // A null value makes ToString throw, and the catch then stops the search
                        // with the result still null.
                        try
                        {
                            valueData = this.GetValue(valueField, dataItem).ToString();
                            break;
                        }
                        catch { break; }
                    }
                }
            }
            return valueData;
        }
    }

}
