/*
 * Stand-in for System.ComponentModel.Design.CollectionEditor of the .NET Framework's design-time
 * support, which net8.0 lacks outside Windows Forms: the members KeyValueCollectionEditor
 * overrides.
 */
using System.Drawing.Design;

namespace System.ComponentModel.Design
{
    /// <summary>
    /// A design-time editor of the items of a collection.
    /// </summary>
    internal class CollectionEditor : UITypeEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionEditor"/> class.
        /// </summary>
        /// <param name="type">The type of the collection.</param>
        public CollectionEditor(Type type)
        {
            this.CollectionType = type;
        }

        /// <summary>
        /// Gets the type of the collection.
        /// </summary>
        protected Type CollectionType { get; private set; }

        /// <summary>
        /// Gets whether several items can be selected at once.
        /// </summary>
        protected virtual bool CanSelectMultipleInstances()
        {
            return true;
        }

        /// <summary>
        /// Gets the type of the items the editor creates: the collection's item type.
        /// </summary>
        protected virtual Type CreateCollectionItemType()
        {
            return CollectionType.IsGenericType ? CollectionType.GetGenericArguments()[0] : typeof(object);
        }
    }
}
