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
    internal abstract class CollectionEditor : UITypeEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionEditor"/> class.
        /// </summary>
        /// <param name="type">The type of the collection.</param>
        protected CollectionEditor(Type type)
        {
        }

        /// <summary>
        /// Gets whether several items can be selected at once.
        /// </summary>
        protected abstract bool CanSelectMultipleInstances();

        /// <summary>
        /// Gets the type of the items the editor creates.
        /// </summary>
        protected abstract Type CreateCollectionItemType();
    }
}
