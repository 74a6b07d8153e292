/*
 * Reads rows from an enumerable data source into a shape reader and an attribute table. For each
 * row, the value named by ShapeDataPath is passed as bytes to the shape reader under the row's
 * index, and every other value becomes a text key/value pair in that row's attribute list. Rows
 * are read as DataRowView, as Dictionary<string, object>, or as plain objects through cached
 * property descriptors. Assigning a different DataSource clears the cached list, the item type and
 * the descriptors, so they are rebuilt for the new source.
 */
using System;
using System.Data;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;

namespace BoldReports.Util.Shape
{
	/// <summary>
	/// A class for returning the data source for binding 
	/// in the Create DB file from the shapeobject and the datafile object(data source).
	/// </summary>
	[DataContract]
    internal class ShapeDBFReaderEngine : IDisposable
    {
        #region Members

        /// <summary>
        /// Compared with == against column names, keys and property names, so the match is
        /// case-sensitive.
        /// </summary>
        [DataMember]
        public string ShapeDataPath { get; set; }

        /// <summary>
        /// When the source is not an ITypedList, this is the type of the first row and supplies the
        /// property descriptors.
        /// </summary>
        [DataMember]
        public Type ItemType { get; set; }

        /// <summary>
        /// Passed to the error log when a property of a plain-object row fails.
        /// </summary>
        internal CommonProperties CommonProperties;

        [DataMember]
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                // Assigning the same reference again keeps the caches; only a different object
                // resets them.
                if (dataSource != value)
                {
                    dataSource = value;
                    dataSourceList = null;
                    ItemType = null;
                    itemProperties = null;
                }
            }
        }

        [DataMember]
        public virtual IEnumerable DataSourceList
        {
            get
            {
                // Lazily falls back to DataSource when it is enumerable; a non-enumerable source
                // leaves the list null.
                if (dataSourceList == null && DataSource is IEnumerable)
                {
                    dataSourceList = (IEnumerable)DataSource;
                }
                return dataSourceList;
            }
            set
            {
                dataSourceList = value;
            }
        }

        private IEnumerable dataSourceList;
        private object dataSource;
        private PropertyDescriptorCollection itemProperties;

        /// <summary>
        /// Gets the collection of item properties.
        /// </summary>
        public PropertyDescriptorCollection ItemProperties
        {
            get
            {
                if (itemProperties == null)
                {
                    if (DataSourceList != null || ItemType != null)
                    {
                        // A typed list such as a DataView supplies its own descriptors, so no row
                        // is inspected.
                        if (dataSourceList is ITypedList)
                        {
                            itemProperties = ((ITypedList)dataSourceList).GetItemProperties(null);
                        }
                        else
                        {
                            if (ItemType == null)
                            {
                                // Only the first row decides the type; an empty source leaves
                                // ItemType and the descriptors null.
                                foreach (object item in DataSourceList)
                                {
                                    ItemType = item.GetType();
                                    break;
                                }
                            }
                            if (ItemType != null)
                            {
                                // The descriptors are cached until DataSource changes or
                                // ItemProperties is assigned.
                                itemProperties = TypeDescriptor.GetProperties(ItemType);
                            }
                        }
                    }
                }
                return itemProperties;
            }
            set { itemProperties = value; }
        }

        #endregion

        #region Methods

        internal void UpdateShapeReader(IEnumerable datasource, ShapeFileReader shapefile, ShapeFileDBFReader dbfile)
        {
            // Setting DataSource first makes DataSourceList resolve to the new rows; the argument
            // must be enumerable, because the foreach below needs a non-null list.
            DataSource = datasource;
            IEnumerable _datasource = this.DataSourceList;
            int rowCount = 0;

            // Any previous attribute table is replaced, so the rows start fresh on every call.
            dbfile.DBFData = new ShapeFileDBFData();
            if (dbfile.DBFData.DBFFields == null)
            {
                dbfile.DBFData.DBFFields = new List<DBFValues>();
            }

            // rowCount is the record index passed to the shape reader, which keeps shape record n
            // aligned with attribute row n.
            foreach (object data in _datasource)
            {
                var DBFValues = new DBFValues();

                if (data is DataRowView)
                {
                    object[] dataObj = (data as DataRowView).Row.ItemArray;
                   DataRow items = (data as DataRowView).Row;
                    for (int i = 0; i < dataObj.Length; i++)
                    {
                        if (items.Table.Columns[i].ColumnName == this.ShapeDataPath)
                        {
                            // The shape column's value must be a byte array; any other type fails
                            // the cast.
                            shapefile.ReadPathRecord((byte[])dataObj[i], rowCount);
                        }
                        else
                        {
                            DBFValues.Add(new DBFFieldValues { Key = items.Table.Columns[i].ColumnName, Value = dataObj[i].ToString() });
                        }
                    }

                }
                else if (data.GetType().FullName.Contains("Dictionary"))
                {
                    // Only Dictionary<string, object> passes this cast, even though the check
                    // above accepts any type whose name contains "Dictionary".
                    Dictionary<string,object> dataObj = (Dictionary<string, object>)data;
                    foreach(KeyValuePair<string, object> obj in dataObj)
                    {
                        if (obj.Key == this.ShapeDataPath)
                        {
                            shapefile.ReadPathRecord((byte[])obj.Value, rowCount);
                        }
                        else
                        {
                            DBFValues.Add(new DBFFieldValues { Key = obj.Key, Value = Convert.ToString(obj.Value) });
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < ItemProperties.Count; i++)
                    {

                        // A failing property is logged and skipped, and the remaining properties
                        // and the row are still processed.
                        try
                        {
                            if (ItemProperties[i].Name == this.ShapeDataPath)
                            {
                                shapefile.ReadPathRecord((byte[])ItemProperties[i].GetValue(data), rowCount);
                            }
                            else
                            {
                                DBFValues.Add(new DBFFieldValues { Key = ItemProperties[i].Name, Value = ItemProperties[i].GetValue(data).ToString() });
                            }
                        }                        
                        catch (Exception ex)
                        {
                            ReportUtil.LogUnknownException(
                                CommonProperties, 
                                "RE0583", 
                                "processing on map shape data", 
                                ex,
                                "UpdateShapeReader",
                                "ShapeDBFReaderEngine");
                        }

                    }
                }
                // The row is added even when it had no shape value, so the attribute rows stay
                // aligned with rowCount.
                dbfile.DBFData.DBFFields.Add(DBFValues);
                rowCount++;
            }
        }

        #endregion
        
        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            // The property assignments clear the cached descriptors and source, and the backing
            // fields are then reset directly as well.
            this.ItemProperties = null;
            this.DataSource = null;
            this.ItemType = null;
            this.dataSource = null;
            this.dataSourceList = null;
            this.DataSourceList = null;
            GC.SuppressFinalize(this);
        }
    }
}
