using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace BoldReports
{
    /// <summary>
    /// Describes a model property: its name, display name, whether it is required and its default value.
    /// </summary>
    public class Metadata
    {
        /// <summary>
        /// Gets or sets the property name.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the display name, from [Display] or [DisplayName]; the property name when neither is set.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets whether the property carries [Required].
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Gets or sets the value of the property's [DefaultValue], or null.
        /// </summary>
        public object DefaultValue { get; set; }
    }

    /// <summary>
    /// Reads the annotations of a property into its <see cref="Metadata"/>.
    /// </summary>
    public class Annotation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Annotation"/> class, filling the metadata from the property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="meta">The metadata to fill.</param>
        public Annotation(PropertyInfo property, Metadata meta)
        {
            var display = property.GetCustomAttribute<DisplayAttribute>(true);
            var displayName = property.GetCustomAttribute<DisplayNameAttribute>(true);
            var defaultValue = property.GetCustomAttribute<DefaultValueAttribute>(true);
            meta.PropertyName = property.Name;
            meta.DisplayName = display != null ? display.GetName() : displayName != null ? displayName.DisplayName : property.Name;
            meta.IsRequired = property.IsDefined(typeof(RequiredAttribute), true);
            meta.DefaultValue = defaultValue != null ? defaultValue.Value : null;
        }
    }

    /// <summary>
    /// Provides the metadata of model properties.
    /// </summary>
    public interface IMetadataProvider
    {
        /// <summary>
        /// Reads the metadata of the property.
        /// </summary>
        Metadata Read(PropertyInfo property);

        /// <summary>
        /// Reads the metadata of every property of the model type, keyed by property name.
        /// </summary>
        Dictionary<string, Metadata> ReadFromType(Type modelType);

        /// <summary>
        /// Reads the metadata of the named property of the model type, or null when it has none.
        /// </summary>
        Metadata FromType(Type modelType, string propertyName);
    }
}
