/*
 * A design-time collection editor for key and value lists that lets the user pick only one item at
 * a time and creates every new entry as a KeyValue.
 */
using System;
using System.ComponentModel.Design;
using BoldReports.Shared.Serializer;

namespace BoldReports.Models
{/// <summary>
 /// Represents the KeyValueCollectionEditor class.
 /// </summary>
    internal class KeyValueCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValueCollectionEditor"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        public KeyValueCollectionEditor(Type type)
            : base(type)
        {

        }

        /// <summary>
        /// Determines whether this instance can select multiple instances.
        /// </summary>
        /// <returns></returns>
        protected override bool CanSelectMultipleInstances()
        {
            // False makes the editor's item list single-select.
            return false;
        }

        /// <summary>
        /// Creates the type of the collection item.
        /// </summary>
        /// <returns></returns>
        protected override Type CreateCollectionItemType()
        {
            // New items are always KeyValue, whatever type was passed to the constructor.
            return typeof(KeyValue);
        }
    }
}
