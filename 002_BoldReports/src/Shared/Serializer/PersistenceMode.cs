using System;

namespace BoldReports.Shared.Serializer
{
    /// <summary>
    /// Specifies how a property is persisted in the control markup.
    /// </summary>
    public enum PersistenceMode
    {
        /// <summary>
        /// The property is persisted as a nested tag.
        /// </summary>
        InnerProperty
    }

    /// <summary>
    /// Defines how a property is persisted in the control markup.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PersistenceModeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceModeAttribute"/> class.
        /// </summary>
        /// <param name="mode">The persistence mode.</param>
        public PersistenceModeAttribute(PersistenceMode mode)
        {
            this.Mode = mode;
        }

        /// <summary>
        /// Gets the persistence mode.
        /// </summary>
        public PersistenceMode Mode { get; private set; }
    }
}
